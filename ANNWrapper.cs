/*
 * Builds a kd-tree over rows of bytes copied into natively allocated doubles, then answers
 * nearest-neighbour queries against it. The constructor allocates the rows and the tree through
 * Module, and ANNSearch reuses that tree. The finalizer, which Dispose also runs, frees the tree
 * and then each row.
 */
using System;
using System.Reflection;

public class ANNkdTreeWrapper
{
  #region Private Members
  
  private unsafe ANNkd_tree* mpKdTree;
  private unsafe double** mpDataSet;
  private int mDataSetSize;
  private int mNeighbourDim;
  #endregion

  #region ctors / dtor
  // copies dataSetSize rows of neighbourDim bytes, starting at data, into points of the kd-tree
  public unsafe ANNkdTreeWrapper(ref byte data, int dataSetSize, int neighbourDim)
  {
    mDataSetSize = dataSetSize;
    mNeighbourDim = neighbourDim;
    mpDataSet = (double**)Module.NewArray((uint)(dataSetSize * sizeof(double*)));
    fixed (byte* pData = &data)
    {
      for (int i = 0; i < dataSetSize; i++)
      {
        mpDataSet[i] = (double*)Module.NewArray((uint)(neighbourDim * sizeof(double)));
        for (int j = 0; j < neighbourDim; j++)
          mpDataSet[i][j] = pData[i * neighbourDim + j];
      }
    }
    ANNkd_tree* pTree = (ANNkd_tree*)Module.New((uint)sizeof(ANNkd_tree));
    mpKdTree = Module.ConstructKdTree(pTree, mpDataSet, dataSetSize, neighbourDim, 1, 5); // bucket size 1, ANN_KD_SUGGEST
  }

  unsafe ~ANNkdTreeWrapper()
  {
    if (mpKdTree != null)
    {
      Module.DestructKdTree(mpKdTree);
      Module.Delete(mpKdTree);
    }
    if (mpDataSet != null)
    {
      for (int i = 0; i < mDataSetSize; i++)
        Module.DeleteArray(mpDataSet[i]);
      Module.DeleteArray(mpDataSet);
    }
  }

  public void Dispose() {
    System.GC.SuppressFinalize(this);
    // Finalization is suppressed first so that the cleanup runs here instead, and reflection is
    // used because C# cannot call a finalizer directly.
    typeof(object).GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
  }
  #endregion

  // for each of numQueries rows of queries: the index of the nearest data row and its squared distance
  public unsafe void ANNSearch(ref byte queries, int numQueries, ref int outIndex, ref double outDist)
  {
    // A single query buffer is reused for every query and freed once all queries are done.
    double* pQuery = (double*)Module.NewArray((uint)(mNeighbourDim * sizeof(double)));
    fixed (byte* pQueries = &queries)
    fixed (int* pIndex = &outIndex)
    fixed (double* pDist = &outDist)
    {
      for (int i = 0; i < numQueries; i++)
      {
        for (int j = 0; j < mNeighbourDim; j++)
          pQuery[j] = pQueries[i * mNeighbourDim + j];
        // Results go to element i of outIndex and outDist, so each must have room for numQueries
        // values.
        Module.KdTreeSearch(mpKdTree, pQuery, pIndex + i, pDist + i);
      }
    }
    Module.DeleteArray(pQuery);
  }
}
