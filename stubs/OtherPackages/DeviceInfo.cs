// Stand-in for Plugin.DeviceInfo (Xam.Plugin.DeviceInfo): model and id of this machine.
using System;
using System.IO;
using Plugin.DeviceInfo.Abstractions;

namespace Plugin.DeviceInfo.Abstractions
{
    public interface IDeviceInfo
    {
        string Model { get; }
        string Id { get; }
    }
}

namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        public static IDeviceInfo Current { get; } = new MachineInfo();

        private class MachineInfo : IDeviceInfo
        {
            /// <summary>The machine's name.</summary>
            public string Model => Environment.MachineName;

            /// <summary>The system's machine id where it has one, else the machine's name.</summary>
            public string Id => File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
        }
    }
}
