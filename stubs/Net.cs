// Stand-in for Microsoft.Xna.Framework.Net (Xbox LIVE network sessions), which MonoGame does not
// have. The score store's contracts only name these types; the game opens no session.
namespace Microsoft.Xna.Framework.Net
{
    public class NetworkSession
    {
    }

    public class PacketReader
    {
    }

    public class NetworkGamer
    {
    }

    public class LocalNetworkGamer : NetworkGamer
    {
    }
}
