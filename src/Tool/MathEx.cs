/*
 * Clamp extensions for int and double. Because min is tested first, min 5 and max 3 turn a value
 * of 4 into 5, and a NaN double passes through unchanged.
 */
namespace MahjongAI.Tool
{
    internal static class MathEx
    {
        public static int Clamp(this int value, int min, int max)
        {
            return value < min ? min :
                  value > max ? max : value;
        }

        // 浮点数扩展方法
        public static double Clamp(this double value, double min, double max)
        {
            return value < min ? min :
                  value > max ? max : value;
        }
    }
}
