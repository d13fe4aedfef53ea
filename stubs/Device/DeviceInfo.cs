// Stand-in for the Xam.Plugin.DeviceInfo package (Plugin.DeviceInfo), which no registry here
// serves. The phone's id and model become this machine's name.
using System;

namespace Plugin.DeviceInfo
{
    public class DeviceInfo
    {
        public string Id => Environment.MachineName;
        public string DeviceName => Environment.MachineName;
    }

    public static class CrossDeviceInfo
    {
        public static DeviceInfo Current { get; } = new DeviceInfo();
    }
}
