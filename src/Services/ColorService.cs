/*
 * Provides a fixed palette of 23 colours held in memory. The list is filled on the first GetColors
 * call and the same instance is returned every time, so every caller shares it and sees any change
 * another caller makes. GetColor looks an id up in that shared list.
 */
using System.Collections.Generic;
using System.Linq;
using Semesterplaner.Core.Models;

namespace Semesterplaner.Core.Services {
    public sealed class ColorService : IColorService {
        private readonly IList<Color> _colors;

        public ColorService() {
            _colors = new List<Color>();
        }

        public IList<Color> GetColors() {
            // Also refills the list if a caller has emptied it.
            if (_colors.Count == 0) {
                LoadColors();
            }

            return _colors;
        }

        /// <summary>
        /// Single throws if no colour has the id or if several do, so only ids 1 to 23 succeed.
        /// </summary>
        public Color GetColor(uint colorId) {
            return GetColors().Where(color => color.Id == colorId).Single();
        }

        /// <summary>
        /// Clearing first keeps a repeated call from duplicating ids, which would make GetColor's
        /// Single throw.
        /// </summary>
        private void LoadColors() {
            _colors.Clear();

            // Each channel is packed as R*65536 + G*256 + B, putting red in bits 16–23, green in
            // 8–15 and blue in 0–7; here 62*65536 + 211*256 + 255 = 4117503.
            _colors.Add(new Color {Id = 1, RGB = 62*65536 + 211*256 + 255, VariantRGB = 0*65536 + 169*256 + 220});
            _colors.Add(new Color {Id = 2, RGB = 149*65536 + 232*256 + 255, VariantRGB = 110*65536 + 223*256 + 255});
            _colors.Add(new Color {Id = 3, RGB = 242*65536 + 103*256 + 89, VariantRGB = 239*65536 + 65*256 + 48});
            _colors.Add(new Color {Id = 4, RGB = 247*65536 + 160*256 + 152, VariantRGB = 244*65536 + 122*256 + 110});
            _colors.Add(new Color {Id = 5, RGB = 252*65536 + 217*256 + 214, VariantRGB = 249*65536 + 179*256 + 172});
            _colors.Add(new Color {Id = 6, RGB = 142*65536 + 204*256 + 105, VariantRGB = 114*65536 + 191*256 + 68});
            _colors.Add(new Color {Id = 7, RGB = 184*65536 + 223*256 + 162, VariantRGB = 156*65536 + 210*256 + 124});
            _colors.Add(new Color {Id = 8, RGB = 227*65536 + 242*256 + 218, VariantRGB = 199*65536 + 229*256 + 180});
            _colors.Add(new Color {Id = 9, RGB = 247*65536 + 171*256 + 99, VariantRGB = 239*65536 + 141*256 + 48});
            _colors.Add(new Color {Id = 10, RGB = 249*65536 + 209*256 + 172, VariantRGB = 247*65536 + 191*256 + 138});
            _colors.Add(new Color {Id = 11, RGB = 199*65536 + 129*256 + 227, VariantRGB = 166*65536 + 85*256 + 198});
            _colors.Add(new Color {Id = 12, RGB = 222*65536 + 181*256 + 238, VariantRGB = 206*65536 + 155*256 + 227});
            _colors.Add(new Color {Id = 13, RGB = 243*65536 + 227*256 + 249, VariantRGB = 239*65536 + 219*256 + 247});
            _colors.Add(new Color {Id = 14, RGB = 226*65536 + 127*256 + 176, VariantRGB = 226*65536 + 91*256 + 157});
            _colors.Add(new Color {Id = 15, RGB = 238*65536 + 190*256 + 214, VariantRGB = 241*65536 + 162*256 + 200});
            _colors.Add(new Color {Id = 16, RGB = 250*65536 + 220*256 + 234, VariantRGB = 248*65536 + 205*256 + 225});
            _colors.Add(new Color {Id = 17, RGB = 149*65536 + 216*256 + 195, VariantRGB = 104*65536 + 200*256 + 169});
            _colors.Add(new Color {Id = 18, RGB = 203*65536 + 237*256 + 226, VariantRGB = 175*65536 + 226*256 + 209});
            _colors.Add(new Color {Id = 19, RGB = 203*65536 + 190*256 + 160, VariantRGB = 223*65536 + 215*256 + 196});
            _colors.Add(new Color {Id = 20, RGB = 223*65536 + 215*256 + 196, VariantRGB = 199*65536 + 184*256 + 150});
            _colors.Add(new Color {Id = 21, RGB = 208*65536 + 232*256 + 120, VariantRGB = 187*65536 + 222*256 + 65});
            _colors.Add(new Color {Id = 22, RGB = 232*65536 + 236*256 + 122, VariantRGB = 232*65536 + 236*256 + 122});
            _colors.Add(new Color {Id = 23, RGB = 234*65536 + 236*256 + 153, VariantRGB = 223*65536 + 226*256 + 99});

        }
    }
}
