// Working replacement for Animancer's Easing functions that src calls (Cubic.Out).
namespace Animancer
{
    public static class Easing
    {
        public static class Cubic
        {
            public static float Out(float value)
            {
                value -= 1;
                return value * value * value + 1;
            }
        }
    }
}
