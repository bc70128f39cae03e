/*
 * Lists seven GDI+ image formats, derives a lowercase file extension for each, and maps format
 * names back to ImageFormat values. Convert uses System.Drawing to load an image file and save it
 * again in the chosen format, and reports the outcome as a boolean.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;

namespace DrameLia.Multimedia.FastConvert.IC {
    public sealed class SupportedImageFormats {
        private List<ImageFormat> formats;
        /// <summary>
        /// Built from formats in the same order by GetExtension, so it holds bmp, emf, gif, jpg,
        /// png, tif and wmf.
        /// </summary>
        private List<string> extensions;

        internal SupportedImageFormats() {
            this.formats = new List<ImageFormat>();
            this.formats.Add(ImageFormat.Bmp);
            this.formats.Add(ImageFormat.Emf);
            this.formats.Add(ImageFormat.Gif);
            this.formats.Add(ImageFormat.Jpeg);
            this.formats.Add(ImageFormat.Png);
            this.formats.Add(ImageFormat.Tiff);
            this.formats.Add(ImageFormat.Wmf);
            this.extensions = new List<string>();
            foreach (ImageFormat Format in this.formats) {
                this.extensions.Add(this.GetExtension(Format));
            }
        }

        /// <summary>
        /// Entries carry no leading dot, so ".png" does not match while "PNG" does after
        /// lowercasing; only the short forms "jpg" and "tif" are listed, not "jpeg" or "tiff".
        /// </summary>
        public bool ExtensionSupported(string Extension) {
            return this.extensions.Contains(Extension.ToLower());
        }

        public string GetExtension(ImageFormat Format) {
            if (Format == ImageFormat.Jpeg) {
                return "jpg";
            }
            else if (Format == ImageFormat.Tiff) {
                return "tif";
            }
            else {
                return Format.ToString().ToLower();
            }
        }

        public ImageFormat[] ToArray() {
            return this.formats.ToArray();
        }

        /// <summary>
        /// Expects names as produced by ImageFormat.ToString, in any case. "png", "jpg", "tif" and
        /// any unknown text all fall through to Png.
        /// </summary>
        public ImageFormat FromString(string Format) {
            switch (Format.ToLower()) {
                case "bmp":
                    return ImageFormat.Bmp;
                case "emf":
                    return ImageFormat.Emf;
                case "gif":
                    return ImageFormat.Gif;
                case "jpeg":
                    return ImageFormat.Jpeg;
                case "tiff":
                    return ImageFormat.Tiff;
                case "wmf":
                    return ImageFormat.Wmf;
                default:
                    return ImageFormat.Png;
            }
        }

        /// <summary>
        /// The image is disposed before the method returns. Any exception from loading or saving,
        /// such as an unreadable input file, yields false instead of propagating.
        /// </summary>
        public bool Convert(string Input, string Output, ImageFormat Format)
        {
            try {
                using (System.Drawing.Image img = System.Drawing.Image.FromFile(Input)) {
                    img.Save(Output, Format);
                }
                return true;
            } catch {
                return false;
            }
        }
    }
}
