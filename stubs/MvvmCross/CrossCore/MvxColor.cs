// Stand-in for MvvmCross 3 CrossCore's platform-independent colour (Cirrious.CrossCore.UI.MvxColor).
namespace Cirrious.CrossCore.UI
{
    public class MvxColor
    {
        public MvxColor(int rgb, int alpha) : this((uint)rgb, alpha)
        {
        }

        public MvxColor(uint rgb, int alpha)
        {
            R = (int)((rgb >> 16) & 0xFF);
            G = (int)((rgb >> 8) & 0xFF);
            B = (int)(rgb & 0xFF);
            A = alpha;
        }

        public int R { get; private set; }
        public int G { get; private set; }
        public int B { get; private set; }
        public int A { get; private set; }

        public override string ToString()
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", A, R, G, B);
        }
    }
}
