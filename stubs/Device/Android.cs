// Stand-in for the two Mono.Android types the app's shared code names (the Android workload is
// not on these machines): Android.OS.Process ends this process, Android.App.Dialog is only a
// field's type.
namespace Android.OS
{
    public static class Process
    {
        public static int MyPid() => System.Diagnostics.Process.GetCurrentProcess().Id;

        public static void KillProcess(int pid) => System.Diagnostics.Process.GetProcessById(pid).Kill();
    }
}

namespace Android.App
{
    public class Dialog
    {
    }
}
