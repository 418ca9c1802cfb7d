/*
 * Groups banner position and size codes as integer constants inside structs, so callers pass them
 * as plain ints rather than enum values.
 */
namespace TapsellPlusSDK
{
    public struct Gravity
    {
        public const int Top = 1;
        public const int Bottom = 2;
        public const int Left = 3;
        public const int Right = 4;
        public const int Center = 5;
    }

    public struct BannerType
    {
        /// <summary>
        /// Each constant's name gives a banner size as width by height.
        /// </summary>
        public const int Banner320X50 = 1;
        public const int Banner320X100 = 2;
        public const int Banner250X250 = 3;
        public const int Banner300X250 = 4;
        public const int Banner468X60 = 5;
        public const int Banner728X90 = 6;
        public const int Banner160x600 = 7;
    }
}
