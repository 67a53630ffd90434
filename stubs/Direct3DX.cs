// Stand-in for Managed DirectX 9 (Microsoft.DirectX.Direct3DX): the programs only name the namespace in a using.
namespace Microsoft.DirectX.Direct3DX
{
    internal static class NamespacePlaceholder { }
}
