/// <summary>
/// 资源包加解密
/// </summary>
static class EncodeDecodeKit
{
    /// <summary>
    /// The asset-bundle files are the game's own scrambled resources; no descrambler is written here, so the bytes are left as they are.
    /// </summary>
    public static void XOR(byte[] bytes, int key)
    {
    }
}
