/*
 * Colour record with a key, a packed RGB value and a variant, mapped for SQLite except for the
 * derived MvxColor.
 */
using Cirrious.CrossCore.UI;
using Cirrious.MvvmCross.Community.Plugins.Sqlite;

namespace Semesterplaner.Core.Models {
    public sealed class Color {
        private MvxColor _platformIndependentColor;

        [PrimaryKey]
        public uint Id { get; set; }

        public uint RGB { get; set; }

        public uint VariantRGB { get; set; }

        /// <summary>
        /// Ignore keeps this out of the table; it is built from RGB with 255 as the second argument
        /// on first read and reused afterwards.
        /// </summary>
        [Ignore]
        public MvxColor PlatformIndependentColor {
            get {
                if (_platformIndependentColor == null) {
                    _platformIndependentColor = new MvxColor(RGB, 255);
                }

                return _platformIndependentColor;
            }
        }
    }
}
