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
  public void __dtor() {
    System.GC.SuppressFinalize(this);
    typeof(object).GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
  }
  #endregion
}
