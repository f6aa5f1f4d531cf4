/*
 * Declares entry points in the native ANNGlue library for allocation, freeing, kd-tree
 * construction, search and destruction. SuppressUnmanagedCodeSecurity skips the runtime security
 * check on each call. ANNkd_tree is an opaque 64-byte block, used only through pointers and to
 * size the allocation.
 */
using System.Runtime.InteropServices;
using System.Security;

[StructLayout(LayoutKind.Sequential, Size = 64)] // room for the native ANNkd_tree
internal struct ANNkd_tree
{
}

unsafe internal class Module
{
  [DllImport("ANNGlue")]
  [SuppressUnmanagedCodeSecurity]
  public static extern void DeleteArray(void* memory);

  /// <summary>
  /// Builds the tree in memory the caller has already allocated, and returns the pointer that is
  /// later passed to KdTreeSearch and DestructKdTree.
  /// </summary>
  [DllImport("ANNGlue")]
  [SuppressUnmanagedCodeSecurity]
  public static extern ANNkd_tree* ConstructKdTree(ANNkd_tree* memory, double** points, int n, int dim, int bucketSize, int splitRule);

  [DllImport("ANNGlue")]
  [SuppressUnmanagedCodeSecurity]
  public static extern void* New(uint size);

  [DllImport("ANNGlue")]
  [SuppressUnmanagedCodeSecurity]
  public static extern void* NewArray(uint size);

  [DllImport("ANNGlue")]
  [SuppressUnmanagedCodeSecurity]
  public static extern void Delete(void* memory);

  [DllImport("ANNGlue")]
  [SuppressUnmanagedCodeSecurity]
  public static extern void KdTreeSearch(ANNkd_tree* tree, double* query, int* outIndex, double* outDist);

  [DllImport("ANNGlue")]
  [SuppressUnmanagedCodeSecurity]
  public static extern void DestructKdTree(ANNkd_tree* tree);
}
