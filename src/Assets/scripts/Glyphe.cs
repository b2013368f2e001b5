public struct Glyphe
{
    public short police;
    public int code;
    public short x, y, w, h;
    public float xoff, yoff;
    public float avance;

    public Glyphe(int p, int c, int x, int y, int w, int h, float xo, float yo, float a)
    {
        police = (short)p;
        code = c;
        this.x = (short)x;
        this.y = (short)y;
        this.w = (short)w;
        this.h = (short)h;
        xoff = xo;
        yoff = yo;
        avance = a;
    }
}
