/*
 * Nine channel flags, one bit each, numerically equal to the same-named ColorValueType members.
 */
using System;

namespace AdvancedColorPicker
{
    [Flags]
    public enum ColorType
    {
        RGB_R = 2,
        RGB_G = 4,
        RGB_B = 8,
        HSV_H = 16,
        HSV_S = 32,
        HSV_V = 64,
        HSL_H = 128,
        HSL_S = 256,
        HSL_L = 512
    }
}
