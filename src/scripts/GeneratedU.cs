using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.InputSystem;


public static partial class J
{
    public static Matrix4x4 m4_translation(v3 t)
    {
        Matrix4x4 r = Matrix4x4.identity;
        r[12] = t.x;
        r[13] = t.y;
        r[14] = t.z;
        return r;
    }
    public static Matrix4x4 m4_echelle(v3 s)
    {
        Matrix4x4 r = Matrix4x4.identity;
        r[0] = s.x;
        r[5] = s.y;
        r[10] = s.z;
        return r;
    }
    public static Matrix4x4 m4_rot_x(float a)
    {
        Matrix4x4 r = Matrix4x4.identity;
        float c = cosf_(a);
        float s = sinf_(a);
        r[5] = c;
        r[6] = s;
        r[9] = -s;
        r[10] = c;
        return r;
    }
    public static Matrix4x4 m4_rot_y(float a)
    {
        Matrix4x4 r = Matrix4x4.identity;
        float c = cosf_(a);
        float s = sinf_(a);
        r[0] = c;
        r[2] = -s;
        r[8] = s;
        r[10] = c;
        return r;
    }
    public static Matrix4x4 m4_rot_z(float a)
    {
        Matrix4x4 r = Matrix4x4.identity;
        float c = cosf_(a);
        float s = sinf_(a);
        r[0] = c;
        r[1] = s;
        r[4] = -s;
        r[5] = c;
        return r;
    }
    public static Matrix4x4 m4_euler(v3 r)
    {
        return m4_rot_y(r.y) * (m4_rot_x(r.x) * m4_rot_z(r.z));
    }
    public static Matrix4x4 m4_trs(v3 t, v3 r, v3 s)
    {
        return m4_translation(t) * (m4_euler(r) * m4_echelle(s));
    }
    public static v3 m4_point(Matrix4x4 m, v3 p)
    {
        return new v3(
            m[0]*p.x + m[4]*p.y + m[8]*p.z + m[12],
            m[1]*p.x + m[5]*p.y + m[9]*p.z + m[13],
            m[2]*p.x + m[6]*p.y + m[10]*p.z + m[14]);
    }
    public static v3 m4_dir(Matrix4x4 m, v3 v)
    {
        return new v3(
            m[0]*v.x + m[4]*v.y + m[8]*v.z,
            m[1]*v.x + m[5]*v.y + m[9]*v.z,
            m[2]*v.x + m[6]*v.y + m[10]*v.z);
    }
    /** Inverse d'une transformation affine (partie linéaire, puis translation). */
    public static Matrix4x4 m4_inverse_affine(Matrix4x4 a)
    {
        Matrix4x4 s = Matrix4x4.identity;
        /* inverse de la partie linéaire (transposée si orthonormale) */
        float det = a[0] * (a[5]*a[10] - a[9]*a[6])
                  - a[4] * (a[1]*a[10] - a[9]*a[2])
                  + a[8] * (a[1]*a[6] - a[5]*a[2]);
        float inv = MathF.Abs(det) > 1e-12f ? 1f / det : 0f;
        s[0] = (a[5]*a[10] - a[9]*a[6]) * inv;
        s[4] = -(a[4]*a[10] - a[8]*a[6]) * inv;
        s[8] = (a[4]*a[9] - a[8]*a[5]) * inv;
        s[1] = -(a[1]*a[10] - a[9]*a[2]) * inv;
        s[5] = (a[0]*a[10] - a[8]*a[2]) * inv;
        s[9] = -(a[0]*a[9] - a[8]*a[1]) * inv;
        s[2] = (a[1]*a[6] - a[5]*a[2]) * inv;
        s[6] = -(a[0]*a[6] - a[4]*a[2]) * inv;
        s[10] = (a[0]*a[5] - a[4]*a[1]) * inv;
        /* translation : -inv * t */
        v3 t = m4_dir(s, new v3(a[12], a[13], a[14]));
        s[12] = -t.x;
        s[13] = -t.y;
        s[14] = -t.z;
        return s;
    }
    public static Matrix4x4 m4_aligner_y(v3 d)
    {
        /** Repère dont l'axe Y local est aligné sur la direction d. */
        d = norm3(d);
        v3 ref_ = MathF.Abs(d.y) < 0.99f ? new v3(0, 1, 0) : new v3(1, 0, 0);
        v3 x = norm3(cross3(d, ref_));
        v3 z = cross3(x, d);
        Matrix4x4 m = Matrix4x4.identity;
        /* colonnes : x, d, z */
        m[0] = x.x;
        m[1] = x.y;
        m[2] = x.z;
        m[4] = d.x;
        m[5] = d.y;
        m[6] = d.z;
        m[8] = z.x;
        m[9] = z.y;
        m[10] = z.z;
        return m;
    }
    public static string fmt(string f, params object[] a)
    {
        StringBuilder b = new StringBuilder(f.Length + 16);
        int k = 0;
        for (int i = 0; i < f.Length; i++)
        {
            char c = f[i];
            if (c != '%')
            {
                b.Append(c);
                continue;
            }
            if (++i >= f.Length)
                break;
            if (f[i] == '%')
            {
                b.Append('%');
                continue;
            }
            /* drapeaux, largeur, précision */
            bool left = false, force = false, zero = false, blank = false;
            while (i < f.Length)
            {
                char d = f[i];
                if (d == '-') left = true;
                else if (d == '+') force = true;
                else if (d == '0') zero = true;
                else if (d == ' ') blank = true;
                else break;
                i++;
            }
            int width = 0;
            while (i < f.Length && char.IsDigit(f[i])) width = width * 10 + (f[i++] - '0');
            int prec = -1;
            if (i < f.Length && f[i] == '.')
            {
                i++;
                prec = 0;
                while (i < f.Length && char.IsDigit(f[i])) prec = prec * 10 + (f[i++] - '0');
            }
            while (i < f.Length && (f[i] == 'l' || f[i] == 'h' || f[i] == 'z')) i++; /* ignorés */
            if (i >= f.Length)
                break;
            char conv = f[i];
            object arg = k < a.Length ? a[k++] : null;
            string s;
            switch (conv)
            {
                case 'd': case 'i': case 'u':
                {
                    long v = Convert.ToInt64(arg, System.Globalization.CultureInfo.InvariantCulture);
                    long av = Math.Abs(v);
                    s = av.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    if (v < 0) s = "-" + s;
                    else if (force) s = "+" + s;
                    else if (blank) s = " " + s;
                    break;
                }
                case 'f': case 'F': case 'e': case 'g':
                {
                    double v = Convert.ToDouble(arg, System.Globalization.CultureInfo.InvariantCulture);
                    s = v.ToString("F" + (prec < 0 ? 6 : prec), System.Globalization.CultureInfo.InvariantCulture);
                    if (force && v >= 0) s = "+" + s;
                    break;
                }
                case 'x': case 'X':
                {
                    long v = Convert.ToInt64(arg, System.Globalization.CultureInfo.InvariantCulture);
                    s = v.ToString(conv == 'x' ? "x" : "X");
                    break;
                }
                case 'c':
                    s = arg is char ? ((char)arg).ToString() : ((char)Convert.ToInt32(arg)).ToString();
                    break;
                default:
                    s = arg == null ? "" : arg.ToString();
                    if (prec >= 0 && s.Length > prec) s = s.Substring(0, prec);
                    break;
            }
            if (s.Length < width)
            {
                if (left) s = s.PadRight(width);
                else if (zero && conv != 's')
                {
                    if (s.StartsWith("-") || s.StartsWith("+"))
                        s = s[0] + s.Substring(1).PadLeft(width - 1, '0');
                    else
                        s = s.PadLeft(width, '0');
                }
                else s = s.PadLeft(width);
            }
            b.Append(s);
        }
        return b.ToString();
    }
    public static void journal(string f, params object[] a)
    {
        if (C_banc.actif)
        {
            /* Jeu en masse : noter la réplique dans le fichier plutôt qu’à
             * l’écran. */
            C_banc.ecrire(J.fmt(f, a) + "\n");
            return;
        }
        Debug.Log(J.fmt(f, a));
    }
    // L'état du jeu : le joueur, la scène de l'image, les créatures, les obstacles.
    public static Archer archer = new Archer();
    public static Scene scene = new Scene();
    public static Ennemi[] ennemis = creer_ennemis();
    public static Tab<Obstacle> obstacles = new Tab<Obstacle>();
    public static double temps_jeu;              // l'horloge du jeu, arrêtée par la pause
    public static float poubelle;                // cible d'un ref dont on n'a que faire
    public static int tetes_construites, tetes_partagees;
    static Dictionary<Type, FieldInfo[]> champs_cache = new Dictionary<Type, FieldInfo[]>();
    public static void obstacle(float x, float z, float r, float h, float y)
    {
        obstacles.Ajout(new Obstacle(x, z, r, h, y));
    }
    public static bool dans_instance(v3 p)
    {
        return p.x > 950f;
    }
    public static bool est_boss(int espece) { return espece == 7 || espece == 11; }
    public static bool ennemi_a_butin(Ennemi e)
    {
        return e != null && e.actif && e.etat == 8 && (e.nb_butin > 0 || e.deniers > 0);
    }
    static Ennemi[] creer_ennemis()
    {
        Ennemi[] t = new Ennemi[MAX_ENNEMIS];
        for (int i = 0; i < t.Length; i++)
            t[i] = new Ennemi();
        return t;
    }
    public static int indice(Ennemi e)
    {
        /** Index d'un ennemi dans le tableau des ennemis. */
        return System.Array.IndexOf(ennemis, e);
    }
    public static bool ennemi_vivant(Ennemi e)
    {
        return e != null && e.actif && e.etat != 8;
    }
    public static bool ennemi_hostile(Ennemi e)
    {
        return ennemi_vivant(e) && !e.allie;
    }
    public static int xp_gagne(int q)
    {
        return q > 0 ? MAX(1, (q + 2) / 4) : 0;
    }
    public static bool archer_vivant()
    {
        return !archer.mort;
    }
    public static float RAD(float d)
    {
        return d * 0.017453292f;
    }
    public static int nb_pts<T>(T[] t)
    {
        return t.Length;
    }
    public static int TJ(int a)
    {
        return C_options.touches_jeu[a];
    }
    public static float taux(float k, float dt)
    {
        if (dt <= 0f || k <= 0f)
            return 0f;
        float x = k < 29.5f ? -30f * (float)Math.Log(1d - k / 30d) : k * 6f;
        return 1f - (float)Math.Exp(-x * dt);
    }
    public static void amortir(ref float x, ref float v, float cible, float omega, float dt)
    {
        if (dt <= 0f)
            return;
        float e = x - cible;
        float j = (v + omega * e) * dt;
        float g = (float)Math.Exp(-omega * dt);
        x = cible + (e + j) * g;
        v = (v - omega * j) * g;
    }
    public static void amortir_angle(ref float x, ref float v, float cible, float omega, float dt)
    {
        /** Comme amortir, mais le chemin emprunte suit le plus court arc. */
        float c = x + angle_vers(x, cible);
        amortir(ref x, ref v, c, omega, dt);
    }
    static FieldInfo[] champs(Type t)
    {
        if (!champs_cache.TryGetValue(t, out FieldInfo[] f))
        {
            f = t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            champs_cache[t] = f;
        }
        return f;
    }
    public static void copie<T>(T dst, T src) where T : class
    {
        foreach (FieldInfo c in champs(typeof(T)))
        {
            object v = c.GetValue(src);
            if (v is Array ta)
            {
                if (c.GetValue(dst) is Array td && td.Length == ta.Length)
                    Array.Copy(ta, td, ta.Length);
                else
                    c.SetValue(dst, ta.Clone());
            }
            else
                c.SetValue(dst, v);
        }
    }
    public static void raz<T>(T o) where T : class, new()
    {
        copie(o, new T());
    }
    public static void raz<T>(T[] t)
    {
        Type e = typeof(T);
        /* On n'utilise new() que pour des types managés sans politique spéciale */
        if (!e.IsValueType && e != typeof(string) && e != typeof(Maillage) && e != typeof(Materiau) && e != typeof(Ennemi) && e.GetConstructor(Type.EmptyTypes) != null)
        {
            for (int i = 0; i < t.Length; i++)
                t[i] = (T)Activator.CreateInstance(e);
        }
        else
            Array.Clear(t, 0, t.Length);
    }
    public static T dupliquer<T>(T src) where T : class, new()
    {
        T o = new T();
        copie(o, src);
        return o;
    }
    public static T[] nouveaux<T>(int n) where T : new()
    {
        T[] t = new T[n];
        for (int i = 0; i < n; i++)
            t[i] = new T();
        return t;
    }
    public static T[] designes<T>(params (int i, T v)[] l)
    {
        int n = 0;
        foreach ((int i, T v) in l)
            n = Math.Max(n, i + 1);
        T[] t = new T[n];
        foreach ((int i, T v) in l)
            t[i] = v;
        return t;
    }
    public static int strlen(string s)
    {
        return s != null ? s.Length : 0;
    }
    public static bool streq(string a, string b)
    {
        return string.Equals(a ?? "", b ?? "", StringComparison.Ordinal);
    }
    public static int strcmp(string a, string b)
    {
        return string.CompareOrdinal(a ?? "", b ?? "");
    }
    public static string[] chaines(int n)
    {
        string[] t = new string[n];
        for (int i = 0; i < n; i++)
            t[i] = "";
        return t;
    }
    public static string tronquer(string s, int taille)
    {
        /** snprintf destinée à un tableau de chaines[taille] */
        if (s == null) return "";
        return s.Length < taille ? s : s.Substring(0, Math.Max(0, taille - 1));
    }
    public static void c_corriger(Construction c)
    {
        /* Tous les triangles reçoivent un ordre d'enroulement tel que la normale
         * géométrique soit dans le sens de la normale de sommet. */
        for (int t = 0; t + 2 < c.i.n; t += 3)
        {
            uint ia = c.i.d[t], ib = c.i.d[t + 1], ic = c.i.d[t + 2];
            Sommet a = c.s.d[(int)ia], b = c.s.d[(int)ib], d = c.s.d[(int)ic];
            v3 f = cross3(sub3(b.pos, a.pos), sub3(d.pos, a.pos));
            v3 n = add3(add3(a.nor, b.nor), d.nor);
            if (dot3(f, n) < 0f)
            {
                c.i.d[t + 1] = ic;
                c.i.d[t + 2] = ib;
            }
        }
    }
    public static void c_ajouter(Construction dst, Construction src, Matrix4x4 t, v3 teinte)
    {
        uint off = (uint)dst.s.n;
        Matrix4x4 inv = m4_inverse_affine(t);
        for (int i = 0; i < src.s.n; i++)
        {
            Sommet s = src.s.d[i];
            s.pos = m4_point(t, s.pos);
            v3 v = s.nor;
            s.nor = norm3(V3(
                inv[0] * v.x + inv[1] * v.y + inv[2] * v.z,
                inv[4] * v.x + inv[5] * v.y + inv[6] * v.z,
                inv[8] * v.x + inv[9] * v.y + inv[10] * v.z));
            s.col = mul33(s.col, teinte);
            dst.s.Ajout(s);
        }
        /* inversion de l'enroulement si miroir */
        float det = t[0] * (t[5] * t[10] - t[9] * t[6])
                  - t[4] * (t[1] * t[10] - t[9] * t[2])
                  + t[8] * (t[1] * t[6] - t[5] * t[2]);
        for (int i = 0; i + 2 < src.i.n; i += 3)
        {
            uint a = src.i.d[i] + off, b = src.i.d[i + 1] + off, c = src.i.d[i + 2] + off;
            if (det < 0f)
            {
                uint tmp = b;
                b = c;
                c = tmp;
            }
            c_tri(dst, a, b, c);
        }
    }
    /** Clé de profil : hauteur y, rayon latéral rx, rayon avant ra, rayon arrière rr, décalage dz */
    public static float[] K(float y, float rx, float ra, float rr, float dz = 0f)
    {
        return new float[] { y, rx, ra, rr, dz };
    }
    public static Construction PROFIL(int cotes, int sd, params float[][] cles)
    {
        return c_profil_relief(cles, cotes, sd, null, null);
    }
    public static Construction PROFIL_RELIEF(ReliefProfil rel, object don, int cotes, int sd, params float[][] cles)
    {
        return c_profil_relief(cles, cotes, sd, rel, don);
    }
    static float catmull(float p0, float p1, float p2, float p3, float t)
    {
        float t2 = t * t;
        return 0.5f * (2f * p1 + (-p0 + p2) * t
            + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2
            + (-p0 + 3f * p1 - 3f * p2 + p3) * t2 * t);
    }
    public static Construction c_profil_relief(float[][] cles, int cotes, int sous_div, ReliefProfil relief, object donnees)
    {
        /** Interpolation de Catmull-Rom : le profil passe exactement par les
         *  clés, avec une tangente régulière (pas de pli au croisement). */
        int nc = cles.Length;
        List<float> anneaux = new List<float>();
        void ajouter(int i, float t)
        {
            for (int k = 0; k < 5; k++)
                anneaux.Add(catmull(cles[Math.Max(i - 1, 0)][k], cles[i][k],
                    cles[Math.Min(i + 1, nc - 1)][k], cles[Math.Min(i + 2, nc - 1)][k], t));
        }
        for (int seg = 0; seg < nc - 1; seg++)
        {
            for (int k = 0; k < sous_div; k++)
                ajouter(seg, (float)k / sous_div);
        }
        for (int k = 0; k < 5; k++)
            anneaux.Add(cles[nc - 1][k]);
        int nanneaux = anneaux.Count / 5;
        v3[] pts = new v3[nanneaux * (cotes + 1)];
        for (int a = 0; a < nanneaux; a++)
        {
            for (int s = 0; s <= cotes; s++)
            {
                float th = TAU * s / cotes;
                float ct = cosf_(th);
                float rayon = ct > 0f ? anneaux[a * 5 + 2] : anneaux[a * 5 + 3];
                float rel = relief != null ? relief(anneaux[a * 5], th, donnees) : 1f;
                pts[a * (cotes + 1) + s] = V3(
                    MathF.Max(anneaux[a * 5 + 1], 0.001f) * rel * sinf_(th),
                    anneaux[a * 5],
                    anneaux[a * 5 + 4] + MathF.Max(rayon, 0.001f) * rel * ct);
            }
        }
        Construction c = new Construction();
        for (int a = 0; a < nanneaux; a++)
        {
            for (int s = 0; s <= cotes; s++)
            {
                v3 p = pts[a * (cotes + 1) + s];
                /* normale : tangentes le long de l'anneau et du profil */
                v3 t_e = sub3(pts[Math.Min(a + 1, nanneaux - 1) * (cotes + 1) + s],
                              pts[Math.Max(a - 1, 0) * (cotes + 1) + s]);
                v3 t_h = sub3(pts[a * (cotes + 1) + (s + 1) % cotes],
                              pts[a * (cotes + 1) + (s + cotes - 1) % cotes]);
                v3 n = cross3(t_h, t_e);
                v3 axe = V3(0f, p.y, anneaux[a * 5 + 4]);
                if (dot3(n, sub3(p, axe)) < 0f)
                    n = mul3(n, -1f);
                c_sommet(c, p,
                    len3(n) > 1e-9f ? norm3(n) : norm3(sub3(p, axe)), BLANC);
            }
        }
        for (int a = 0; a < nanneaux - 1; a++)
        {
            for (int s = 0; s < cotes; s++)
            {
                uint p = (uint)(a * (cotes + 1) + s);
                uint q = p + (uint)cotes + 1;
                c_tri(c, p, q, p + 1);
                c_tri(c, p + 1, q, q + 1);
            }
        }
        /* Bouchons aux deux extrémités du profil. */
        for (int q = 0; q < 2; q++)
        {
            int ai = q != 0 ? nanneaux - 1 : 0;
            float sens = q != 0 ? 1f : -1f;
            uint centre = c_sommet(c, V3(0f, anneaux[ai * 5], anneaux[ai * 5 + 4]), V3(0f, sens, 0f), BLANC);
            uint bord0 = (uint)c.s.n;
            for (int s = 0; s <= cotes; s++)
                c_sommet(c, pts[ai * (cotes + 1) + s], V3(0f, sens, 0f), BLANC);
            for (int s = 0; s < cotes; s++)
                c_tri(c, centre, bord0 + (uint)s, bord0 + (uint)s + 1);
        }
        c_corriger(c);
        return c;
    }
    public static Construction c_ellipsoide(float rx, float ry, float rz, int seg)
    {
        Construction c = new Construction();
        int segment = seg / 2;
        for (int i = 0; i <= segment; i++)
        {
            float theta = PI * i / segment;
            for (int j = 0; j <= seg; j++)
            {
                float phi = TAU * j / seg;
                v3 u = V3(sinf_(theta) * sinf_(phi), cosf_(theta),
                              sinf_(theta) * cosf_(phi));
                c_sommet(c, V3(u.x * rx, u.y * ry, u.z * rz),
                    norm3(V3(u.x / rx, u.y / ry, u.z / rz)), BLANC);
            }
        }
        for (int i = 0; i < segment; i++)
        {
            for (int j = 0; j < seg; j++)
            {
                uint a = (uint)(i * (seg + 1) + j);
                uint b = (uint)(a + seg + 1);
                c_tri(c, a, b, a + 1);
                c_tri(c, a + 1, b, b + 1);
            }
        }
        c_corriger(c);
        return c;
    }
    public static Construction c_calotte(float rx, float ry, float rz, float th0, float th1, int seg)
    {
        Construction c = new Construction();
        int niv = 6;
        for (int n = 0; n <= niv; n++)
        {
            float theta = th0 + (th1 - th0) * n / niv;
            for (int j = 0; j <= seg; j++)
            {
                float phi = TAU * j / seg;
                v3 u = V3(sinf_(theta) * sinf_(phi), cosf_(theta),
                              sinf_(theta) * cosf_(phi));
                c_sommet(c, V3(u.x * rx, u.y * ry, u.z * rz),
                    norm3(V3(u.x / rx, u.y / ry, u.z / rz)), BLANC);
            }
        }
        for (int n = 0; n < niv; n++)
        {
            for (int j = 0; j < seg; j++)
            {
                uint a = (uint)(n * (seg + 1) + j);
                uint b = (uint)(a + seg + 1);
                c_tri(c, a, b, a + 1);
                c_tri(c, a + 1, b, b + 1);
            }
        }
        c_corriger(c);
        return c;
    }
    public static Construction c_cylindre(float haut, float bas, float h, int cotes, bool bouchons)
    {
        Construction c = new Construction();
        float inclinaison = (bas - haut) / h;
        for (int s = 0; s <= cotes; s++)
        {
            float th = TAU * s / cotes;
            float ct = sinf_(th);
            float cc = cosf_(th);
            v3 n = norm3(V3(ct, inclinaison, cc));
            c_sommet(c, V3(ct * haut, h / 2f, cc * haut), n, BLANC);
            c_sommet(c, V3(ct * bas, -h / 2f, cc * bas), n, BLANC);
        }
        for (int s = 0; s < cotes; s++)
        {
            uint p = (uint)(s * 2);
            c_tri(c, p, p + 1, p + 2);
            c_tri(c, p + 2, p + 1, p + 3);
        }
        if (bouchons)
        {
            for (int bak = 0; bak < 2; bak++)
            {
                float yy = bak != 0 ? h / 2f : -h / 2f;
                float rr = bak != 0 ? haut : bas;
                v3 n = V3(0f, bak != 0 ? 1f : -1f, 0f);
                if (!(rr <= 0f))
                {
                    uint cz = c_sommet(c, V3(0f, yy, 0f), n, BLANC);
                    for (int s = 0; s <= cotes; s++)
                    {
                        float th = TAU * s / cotes;
                        c_sommet(c, V3(sinf_(th) * rr, yy, cosf_(th) * rr), n, BLANC);
                    }
                    for (int s = 0; s < cotes; s++)
                        c_tri(c, cz, cz + 1 + (uint)s, cz + 2 + (uint)s);
                }
            }
        }
        c_corriger(c);
        return c;
    }
    public static Construction c_boite(v3 t)
    {
        Construction c = new Construction();
        v3 d = mul3(t, 0.5f);
        for (int f = 0; f < 6; f++)
        {
            v3 n = V3(FACES[f, 0], FACES[f, 1], FACES[f, 2]);
            v3 u = MathF.Abs(n.y) > 0.5f ? V3(1f, 0f, 0f) : V3(0f, 1f, 0f);
            v3 v = cross3(n, u);
            uint baseIdx = (uint)c.s.n;
            for (int q = 0; q < 4; q++)
            {
                float a = (q & 1) != 0 ? 1f : -1f;
                float b = (q & 2) != 0 ? 1f : -1f;
                v3 p = add3(add3(n, mul3(u, a)), mul3(v, b));
                c_sommet(c, mul33(p, d), n, BLANC);
            }
            c_tri(c, baseIdx, baseIdx + 1, baseIdx + 3);
            c_tri(c, baseIdx, baseIdx + 3, baseIdx + 2);
        }
        c_corriger(c);
        return c;
    }
    public static Construction c_capsule(float r, float h)
    {
        Construction c = new Construction();
        int seg = 12, anneaux = 4;
        float hc = MathF.Max(h - 2f * r, 0f) / 2f;
        int na = anneaux * 2 + 2;
        for (int a = 0; a < na; a++)
        {
            float theta;
            float decalage;
            if (a <= anneaux)
            {
                theta = PI / 2f * a / anneaux;
                decalage = hc;
            }
            else
            {
                theta = PI / 2f + PI / 2f * (a - anneaux - 1) / anneaux;
                decalage = -hc;
            }
            for (int j = 0; j <= seg; j++)
            {
                float phi = TAU * j / seg;
                v3 u = V3(sinf_(theta) * sinf_(phi), cosf_(theta), sinf_(theta) * cosf_(phi));
                c_sommet(c, V3(u.x * r, u.y * r + decalage, u.z * r), u, BLANC);
            }
        }
        for (int a = 0; a < na - 1; a++)
        {
            for (int j = 0; j < seg; j++)
            {
                uint p = (uint)(a * (seg + 1) + j);
                uint q = (uint)(p + seg + 1);
                c_tri(c, p, q, p + 1);
                c_tri(c, p + 1, q, q + 1);
            }
        }
        c_corriger(c);
        return c;
    }
    public static Construction c_quad(float l, float h, v3 dec, int sub)
    {
        Construction c = new Construction();
        for (int i = 0; i <= sub + 1; i++)
        {
            float y = h / 2f - h * i / (sub + 1);
            c_sommet(c, add3(V3(-l / 2f, y, 0f), dec), V3(0f, 0f, 1f), BLANC);
            c_sommet(c, add3(V3(l / 2f, y, 0f), dec), V3(0f, 0f, 1f), BLANC);
        }
        for (int i = 0; i <= sub; i++)
        {
            uint a = (uint)(i * 2);
            c_tri(c, a, a + 2, a + 1);
            c_tri(c, a + 1, a + 2, a + 3);
        }
        c_corriger(c);
        return c;
    }
    public static float visage_y(float y)
    {
        /** Compression verticale du visage, par tranches. */
        if (y >= 0.1f)
            return y;
        if (y >= -0.44f)
            return 0.1f + (y - 0.1f) * 0.6851852f;
        if (y >= -0.64f)
            return -0.27f + (y + 0.44f) * 1.05f;
        if (y >= -0.84f)
            return -0.48f + (y + 0.64f) * 1.5999999f;
        return NIVEAU_MER + (y + 0.84f) * 1.25f;
    }
    static float masque_cheveux(v3 d)
    {
        /* limite des cheveux : basse à la nuque, haute au front */
        float frontier = lerpf(-0.4f, 0.58f, lisser(-0.25f, 0.75f, d.z));
        return lisser(frontier - 0.015f, frontier + 0.035f, d.y)
            * (1f - gauss((MathF.Abs(d.x) - 0.97f) / 0.12f) * gauss((d.y + 0.02f) / 0.25f) * 0.9f);
    }
    static float masque_barbe(v3 d)
    {
        d = d_visage(d);
        d.y = visage_y(d.y);
        if (forme_barbe <= 0 || forme_femme > 0.5f)
            return 0f;
        float avant = MathF.Max(d.z + 0.25f, 0f) / 1.25f;
        float m;
        float lisere = gauss((d.y + 0.34f) / 0.035f) * gauss(d.x / 0.2f) * avant;
        if (forme_barbe == 1)
        {
            /* bouc : pointe prolongée par un trait vertical */
            float chez = MathF.Max(d.z, 0f);
            m = MathF.Max(lisere * gauss(d.x / 0.17f),
                lisser(-0.44f, -0.56f, d.y) * gauss(d.x / 0.26f) * chez);
        }
        else if (forme_barbe == 3)
        {
            /* moustache, favoris et collier bas */
            float chez = MathF.Max(d.z, 0f);
            float levre = gauss((d.y + 0.345f) / 0.05f) * gauss(d.x / 0.24f) * chez;
            float favoris = gauss((MathF.Abs(d.x) - 0.2f) / 0.05f)
                * lisser(-0.34f, -0.42f, d.y) * lisser(-0.66f, -0.56f, d.y) * chez;
            float collier = 0.65f * lisser(-0.5f, NIVEAU_EAU, d.y) * gauss(d.x / 0.45f) * chez;
            /* jugulaire : bord qui remonte latéralement le long de la mâchoire */
            float y0 = lerpf(-0.34f, -0.04f, lisser(0.25f, 0.85f, MathF.Abs(d.x)));
            float jugulaire = 0.18f * lisser(y0 + 0.02f, y0 - 0.06f, d.y)
                * lisser(NIVEAU_MARAIS, 0.2f, d.z);
            m = MathF.Max(MathF.Max(MathF.Max(levre, 0.7f * favoris), collier), jugulaire);
        }
        else
        {
            float ax = MathF.Abs(d.x);
            float bas = lerpf(-0.29f, -0.1f, lisser(0.4f, 0.92f, ax));
            m = lisser(bas + 0.02f, bas - 0.14f, d.y);
            float re = lerpf(0.04f, -0.25f, lisser(-0.15f, -0.75f, d.y));
            m *= lisser(re - 0.04f, re + 0.08f, d.z);
            m = MathF.Max(m, lisere);
        }
        /* la bouche reste dégagée */
        m *= 1f - gauss(d.x / 0.22f) * gauss((d.y + 0.48f) / 0.055f);
        return MathF.Min(MathF.Max(m, 0f), 1f);
    }
    static float masque_levres(v3 d)
    {
        d = d_visage(d);
        float chez = MathF.Max(d.z, 0f);
        float y = visage_y(d.y);
        return MathF.Min(1f, 1.7f * gauss(d.x / 0.22f)
            * gauss((y + 0.48f) / 0.06f) * chez * chez);
    }
    public static v3 tete_forme(v3 d)
    {
        return add3(tete_nue(d), mul3(tt_axe(d), tete_relief(d)));
    }
    static v3 tete_noeud(int i, int j, v3 d)
    {
        return mul3(tt_axe(d), tt_cour.r[i * 265 + j] + tete_relief(d));
    }
    public static v3 direction(float th, float ph)
    {
        return V3(sinf_(th) * sinf_(ph), cosf_(th), sinf_(th) * cosf_(ph));
    }
}
