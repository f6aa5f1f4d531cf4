using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

[StructLayout(LayoutKind.Sequential, Size = 64)] // room for the native ANNkd_tree
internal struct ANNkd_tree
{
}

internal struct _s__ThrowInfo
{
}

unsafe internal class Module
{
  [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern void* memmove(void* p0, void* p1, uint p2);

  [DllImport("ANNGlue")]
  [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern void DeleteArray(void* p0);

  [DllImport("ANNGlue")]
  [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern ANNkd_tree* ConstructKdTree(ANNkd_tree* p0, double** p1, int p2, int p3, int p4, int p5);

  [DllImport("ANNGlue", EntryPoint = "New")]
  [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern void* @new(uint p0);

  [DllImport("ANNGlue")]
  [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern void* NewArray(uint p0);

  [DllImport("ANNGlue", EntryPoint = "Delete")]
  [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern void delete(void* p0);

  [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

  [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern int StringCopySafe(void* p0, uint p1, void* p2);

  [DllImport("ANNGlue")]
  [SuppressUnmanagedCodeSecurity]
  public static extern void KdTreeSearch(ANNkd_tree* p0, double* p1, int* p2, double* p3);

  [DllImport("ANNGlue")]
  [SuppressUnmanagedCodeSecurity]
  public static extern void DestructKdTree(ANNkd_tree* p0);
}
