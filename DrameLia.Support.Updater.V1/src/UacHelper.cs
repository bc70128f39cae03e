using System.Security.Principal;

namespace DrameLia.Support.Updater.V1
{
    internal static class UacHelper
    {
        /// <summary>
        /// True when the process runs with administrator rights (under Mono, as root).
        /// </summary>
        internal static bool IsProcessElevated
        {
            get { return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator); }
        }
    }
}
