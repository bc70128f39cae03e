/*
 * Holds the converter's user settings and stores them as named values under the registry key
 * exposed by Program.Paths.HKCU. The constructor sets hard defaults and then calls Refresh.
 * Refresh reads each value and uses the current property as the fallback, so any value missing
 * from the registry keeps its default. Save writes the same six names back, with booleans as 0/1
 * DWords and the format as its name string, which matches how Refresh reads them.
 */
using System;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace DrameLia.Multimedia.FastConvert.IC {
    public sealed class ProgramSettings {
        public string OutputDirectory {
            get;
            set;
        }
        public ImageFormat DefaultFormat {
            get;
            set;
        }
        public BatchNamingSchemes NamingScheme {
            get;
            set;
        }
        public bool AutoOverwrite {
            get;
            set;
        }
        public bool AutoProcess {
            get;
            set;
        }
        public bool AutoProcessManual {
            get;
            set;
        }

        /// <summary>
        /// Defaults must be assigned before Refresh, because Refresh passes each current value as
        /// the fallback for a missing registry entry.
        /// </summary>
        public ProgramSettings()
        {
            this.OutputDirectory = Program.Paths.MyConvertedImages;
            this.DefaultFormat = ImageFormat.Bmp;
            this.NamingScheme = BatchNamingSchemes.Original;
            this.AutoOverwrite = false;
            this.AutoProcess = false;
            this.AutoProcessManual = false;
            this.Refresh();
        }

        public void Refresh()
        {
            this.OutputDirectory = 
                    Program.Paths.HKCU.GetValue(
                    "OutputDirectory",
                    this.OutputDirectory
                )
                .ToString()
            ;
            // A stored DWord comes back as a boxed int and is unboxed straight into the enum; a
            // missing entry returns the boxed current scheme itself.
            this.NamingScheme = 
                (BatchNamingSchemes)Program.Paths.HKCU.GetValue(
                    "NamingScheme",
                    this.NamingScheme
                )
            ;
            // Booleans are stored as DWords: Convert.ToBoolean maps 0 to false and any nonzero
            // value to true, and the fallback is the current flag as 0 or 1.
            this.AutoOverwrite = Convert.ToBoolean(
                Program.Paths.HKCU.GetValue(
                    "AutoOverwrite",
                    Convert.ToInt32(this.AutoOverwrite)
                )
            );
            this.AutoProcess = Convert.ToBoolean(
                Program.Paths.HKCU.GetValue(
                    "AutoProcess",
                    Convert.ToInt32(this.AutoProcess)
                )
            );
            this.AutoProcessManual = 
                    Convert.ToBoolean(
                    Program.Paths.HKCU.GetValue(
                    "AutoProcessManual",
                    Convert.ToInt32(this.AutoProcessManual)
                )
            );
            // The format round-trips through its name: Bmp is saved as "Bmp", and FromString
            // lowercases it to "bmp" and returns ImageFormat.Bmp; an unrecognised name yields Png.
            this.DefaultFormat = Program.ImageFormats.FromString(
                Program.Paths.HKCU.GetValue(
                    "DefaultFormat",
                    this.DefaultFormat.ToString()
                ).ToString()
            );
            /**
             * Validate naming scheme
             */
            if (this.NamingScheme != BatchNamingSchemes.Alphanumeric
                    && this.NamingScheme != BatchNamingSchemes.Numeric
                    && this.NamingScheme != BatchNamingSchemes.Original)
            {
                // Any value other than Alphanumeric, Numeric or Original is reset to Original, so a
                // bad stored integer never survives a load.
                this.NamingScheme = BatchNamingSchemes.Original;                
            }
        }

        /// <summary>
        /// Writes every setting unconditionally, replacing what is in the key; the value kinds used
        /// here must stay in step with the conversions Refresh applies when reading.
        /// </summary>
        public void Save()
        {
            Program.Paths.HKCU.SetValue(
                "OutputDirectory",
                this.OutputDirectory,
                RegistryValueKind.String
            );
            Program.Paths.HKCU.SetValue(
                "NamingScheme",
                (int)this.NamingScheme,
                RegistryValueKind.DWord
            );
            Program.Paths.HKCU.SetValue(
                "AutoOverwrite",
                Convert.ToInt32(this.AutoOverwrite),
                RegistryValueKind.DWord
            );
            Program.Paths.HKCU.SetValue(
                "AutoProcess",
                Convert.ToInt32(this.AutoProcess),
                RegistryValueKind.DWord
            );
            Program.Paths.HKCU.SetValue(
                "AutoProcessManual",
                Convert.ToInt32(this.AutoProcessManual),
                RegistryValueKind.DWord
            );
            Program.Paths.HKCU.SetValue(
                "DefaultFormat",
                this.DefaultFormat.ToString(),
                RegistryValueKind.String
            );
        }
    }
}
