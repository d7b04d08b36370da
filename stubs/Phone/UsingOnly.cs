// Stand-in for namespaces that the phone app names only in using lines: each holds one empty type
// of that namespace, so that the using compiles. Nothing uses them.
namespace System.Windows.Automation
{
    public static class AutomationProperties
    {
    }
}

namespace System.Windows.Automation.Peers
{
    public abstract class AutomationPeer
    {
    }
}

namespace System.Windows.Automation.Provider
{
    public interface IInvokeProvider
    {
    }
}

namespace System.Windows.Ink
{
    public class Stroke
    {
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
    }
}

namespace System.Windows.Media.Animation
{
    public class Storyboard
    {
    }
}

namespace System.Windows.Documents
{
    public class Run
    {
    }
}

namespace Coding4Fun.Phone.Controls.Binding
{
    public static class TextBoxBinding
    {
    }
}

namespace Coding4Fun.Phone.Controls.Converters
{
    public class VisibilityConverter
    {
    }
}

namespace Microsoft.Phone.Net.NetworkInformation
{
    public static class DeviceNetworkInformation
    {
    }
}
