// Stand-ins for host framework types that the plug-in only passes along: the host's network node,
// its cancellation token, the user's privileges, the device properties and the feature set.
// They carry no members because the plug-in uses none.

namespace NetworkLayout
{
    public class NetworkNode
    {
    }
}

namespace Utility.Types
{
    public class CancellationToken
    {
    }
}

namespace Utility
{
    public class PrivilegesData
    {
    }
}

namespace DeviceLayerInterface
{
    public interface IDeviceProperties
    {
    }
}

namespace FeatureGenerics.Interfaces
{
    public interface IFeatures
    {
    }
}
