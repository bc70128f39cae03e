using System;
using Microsoft.Win32;

namespace DrameLia.Multimedia.FastConvert.IC {
    /// <summary>
    /// The licence state: valid only when the program is registered, otherwise a 30-day trial
    /// counted from the first start.
    /// </summary>
    internal sealed class SoftwareLicense {
        public bool Valid {
            get { return Program.Registered; }
        }

        /// <summary>
        /// The first start is stored under Program.Paths.HKCU the first time this is read.
        /// </summary>
        public DateTime TrialExpiration {
            get {
                object FirstRun = Program.Paths.HKCU.GetValue("FirstRun");
                if (FirstRun == null) {
                    FirstRun = DateTime.Now.Ticks;
                    Program.Paths.HKCU.SetValue("FirstRun", FirstRun, RegistryValueKind.QWord);
                }
                return new DateTime(Convert.ToInt64(FirstRun)).AddDays(30);
            }
        }
    }
}
