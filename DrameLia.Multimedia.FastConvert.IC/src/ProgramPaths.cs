/*
 * Opens the product's registry key under the current user, creating it when it is missing, and
 * builds the default output folder path inside the user's Pictures folder.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace DrameLia.Multimedia.FastConvert.IC {
    /// <summary>
    /// The product's registry key and default folders.
    /// </summary>
    public sealed class ProgramPaths {
        public RegistryKey HKCU {
            get;
            private set;
        }
        public string MyConvertedImages {
            get;
            private set;
        }

        internal ProgramPaths() {
            this.HKCU = Registry.CurrentUser.CreateSubKey(@"Software\DrameLia\FastConvert IC");
            // Only the path is built here; the folder itself is not created.
            this.MyConvertedImages = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.MyPictures),
                "Converted Images"
            );
        }
    }
}
