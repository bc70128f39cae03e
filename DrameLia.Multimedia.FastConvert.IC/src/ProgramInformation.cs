using System.Reflection;

namespace DrameLia.Multimedia.FastConvert.IC {
    /// <summary>
    /// The product's name and version, read from the assembly, for the windows' titles.
    /// </summary>
    public sealed class ProgramInformation {
        public string Name {
            get;
            private set;
        }
        public string Version {
            get;
            private set;
        }

        internal ProgramInformation() {
            Assembly Self = Assembly.GetExecutingAssembly();
            this.Name = Self.GetCustomAttribute<AssemblyProductAttribute>().Product;
            this.Version = Self.GetName().Version.ToString(2);
        }
    }
}
