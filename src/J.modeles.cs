/*
 * Holds the game's global state and its helpers for geometry, text formatting and model building.
 * Matrix helpers use Unity's column-major single-index accessor. The procedural generators fill a
 * Construction through c_sommet and c_tri, then re-wind every triangle with c_corriger.
 * Articulated models are flat node lists with parents first: mo_calculer turns them into world
 * matrices, and mo_lier adds optional two-bone skin weights. Heads come from a signed distance
 * field that is sampled into radius tables and into meshes cached by a shape key. mo_tete sets the
 * static shape (forme_*, tt_cour) that the tables, masks, keys and a following mo_chevelure all
 * read, so those calls must come after it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.InputSystem;


public static partial class J
{
    /// <summary>
    /// Unity's single-index accessor is column-major, so indices 12, 13 and 14 are m03, m13 and
    /// m23, the column that m4_point adds to every point.
    /// </summary>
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
    /// <summary>
    /// A right-handed turn about X: y' = c·y − s·z and z' = s·y + c·z. With a = π/2, the point
    /// (0,1,0) goes to (0,0,1).
    /// </summary>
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
    /// <summary>
    /// A turn about Y: x' = c·x + s·z and z' = −s·x + c·z. With a = π/2, the point (0,0,1) goes to
    /// (1,0,0).
    /// </summary>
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
    /// <summary>
    /// A turn about Z: x' = c·x − s·y and y' = s·x + c·y. With a = π/2, the point (1,0,0) goes to
    /// (0,1,0).
    /// </summary>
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
    /// <summary>
    /// On column vectors this turns a point by r.z first, then r.x, then r.y. mo_local expands the
    /// same order, so the two must stay in step.
    /// </summary>
    public static Matrix4x4 m4_euler(v3 r)
    {
        return m4_rot_y(r.y) * (m4_rot_x(r.x) * m4_rot_z(r.z));
    }
    /// <summary>
    /// Scales along the object's own axes first, then rotates, then translates, so t itself is
    /// neither scaled nor rotated.
    /// </summary>
    public static Matrix4x4 m4_trs(v3 t, v3 r, v3 s)
    {
        return m4_translation(t) * (m4_euler(r) * m4_echelle(s));
    }
    /// <summary>
    /// Applies the upper 3×4 block with w = 1 and ignores the bottom row, so only affine matrices
    /// give meaningful results.
    /// </summary>
    public static v3 m4_point(Matrix4x4 m, v3 p)
    {
        return new v3(
            m[0]*p.x + m[4]*p.y + m[8]*p.z + m[12],
            m[1]*p.x + m[5]*p.y + m[9]*p.z + m[13],
            m[2]*p.x + m[6]*p.y + m[10]*p.z + m[14]);
    }
    /// <summary>
    /// Like m4_point without the translation column. Normals under non-uniform scale need the
    /// inverse-transpose instead, which c_ajouter uses.
    /// </summary>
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
        // The 3×3 block is inverted by cofactors over the determinant. The bottom row stays
        // (0,0,0,1), so this only suits affine inputs.
        Matrix4x4 s = Matrix4x4.identity;
        /* inverse de la partie linéaire (transposée si orthonormale) */
        float det = a[0] * (a[5]*a[10] - a[9]*a[6])
                  - a[4] * (a[1]*a[10] - a[9]*a[2])
                  + a[8] * (a[1]*a[6] - a[5]*a[2]);
        // A near-singular block, such as one with a zero scale, makes inv zero. The whole result
        // then collapses to a zero linear part and zero translation instead of producing
        // infinities.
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
        // Crossing d with a nearly parallel reference would give a near-zero vector, so world X
        // replaces world Y once |d.y| reaches 0.99. For example, d = (0,0,1) yields x = (−1,0,0)
        // and z = (0,1,0).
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
    /// <summary>
    /// Implements a printf subset with culture-invariant numbers. Each directive takes flags, a
    /// width, an optional precision and ignored l/h/z modifiers, then consumes the next argument;
    /// missing arguments read as null. Example: fmt("%5.2f|%05d", 3.14159, -42) gives "
    /// 3.14|-0042".
    /// </summary>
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
            // A lone % at the very end of the format adds nothing to the output.
            if (++i >= f.Length)
                break;
            if (f[i] == '%')
            {
                b.Append('%');
                continue;
            }
            /* drapeaux, largeur, précision */
            bool left = false, force = false, zero = false, blank = false;
            // A 0 read here is a flag, so a width can never start with 0.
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
                    // Convert.ToInt64 maps null to 0. The sign is added back separately, so the +
                    // and space flags only apply to non-negative values.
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
                    // e and g print in fixed-point like f, with the precision (default 6) as the
                    // number of decimals.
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
                    // Handles %s and any unknown letter. Null prints as empty, and a precision
                    // truncates: %.3s of "abcdef" gives "abc".
                    s = arg == null ? "" : arg.ToString();
                    if (prec >= 0 && s.Length > prec) s = s.Substring(0, prec);
                    break;
            }
            // Width only pads and never truncates. The - flag pads on the right; the 0 flag pads
            // with zeros after any sign (except for %s); otherwise spaces go on the left.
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
    /// <summary>
    /// A fixed pool of MAX_ENNEMIS enemy objects. Slots are never null here; the helpers below read
    /// whether a slot is in use from its actif and etat fields.
    /// </summary>
    public static Ennemi[] ennemis = creer_ennemis();
    public static Tab<Obstacle> obstacles = new Tab<Obstacle>();
    public static double temps_jeu;              // l'horloge du jeu, arrêtée par la pause
    public static float poubelle;                // cible d'un ref dont on n'a que faire
    /// <summary>
    /// mo_tete bumps the first counter when it builds and caches a face mesh, and the second when
    /// it reuses a cached one.
    /// </summary>
    public static int tetes_construites, tetes_partagees;
    static Dictionary<Type, FieldInfo[]> champs_cache = new Dictionary<Type, FieldInfo[]>();
    /// <summary>
    /// Passes its arguments to the Obstacle constructor in the same order: x, z, r, h, y.
    /// </summary>
    public static void obstacle(float x, float z, float r, float h, float y)
    {
        obstacles.Ajout(new Obstacle(x, z, r, h, y));
    }
    /// <summary>
    /// The boundary x = 950 itself counts as outside the instance.
    /// </summary>
    public static bool dans_instance(v3 p)
    {
        return p.x > 950f;
    }
    public static bool est_boss(int espece) { return espece == C_ennemis.BREHUS || espece == C_ennemis.ACCOLON; }
    /// <summary>
    /// Only an active enemy in the dying state that holds items or coins offers loot. A living
    /// enemy returns false whatever it carries.
    /// </summary>
    public static bool ennemi_a_butin(Ennemi e)
    {
        return e != null && e.actif && e.etat == C_ennemis.E_DYING && (e.nb_butin > 0 || e.deniers > 0);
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
    /// <summary>
    /// A dying enemy is still active but already counts as dead here; that is what separates this
    /// check from ennemi_a_butin.
    /// </summary>
    public static bool ennemi_vivant(Ennemi e)
    {
        return e != null && e.actif && e.etat != C_ennemis.E_DYING;
    }
    public static bool ennemi_hostile(Ennemi e)
    {
        return ennemi_vivant(e) && !e.allie;
    }
    /// <summary>
    /// Integer division with a floor of 1 for positive quantities. q = 1 gives 1, q = 10 gives 3, q
    /// = 14 gives 4; zero or negative gives 0.
    /// </summary>
    public static int xp_gagne(int q)
    {
        return q > 0 ? MAX(1, (q + 2) / 4) : 0;
    }
    public static bool archer_vivant()
    {
        return !archer.mort;
    }
    /// <summary>
    /// Converts degrees to radians with the factor π/180, so 180 gives about 3.14159.
    /// </summary>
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
    /// <summary>
    /// Reads k as a per-frame blend at 30 frames per second. x is chosen so that 1 − e^(−x·dt)
    /// equals k/30 when dt = 1/30. Example: k = 15 gives 0.5 at dt = 1/30 and about 0.293 at dt =
    /// 1/60, and two such steps compound to 0.5. From k = 29.5 on, the log would approach ln 0, so
    /// x = 6k is used instead.
    /// </summary>
    public static float taux(float k, float dt)
    {
        if (dt <= 0f || k <= 0f)
            return 0f;
        float x = k < 29.5f ? -30f * (float)Math.Log(1d - k / 30d) : k * 6f;
        return 1f - (float)Math.Exp(-x * dt);
    }
    /// <summary>
    /// Takes an exact step of a critically damped spring, so it stays stable for any dt. Example: x
    /// = 1, v = 0, cible = 0, omega = 10, dt = 0.1 give e = 1, j = 1 and g ≈ 0.368, so x ≈ 0.736
    /// and v ≈ −3.68. A zero or negative dt leaves both values untouched.
    /// </summary>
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
    /// <summary>
    /// Returns public and private instance fields only; statics are skipped. The list is cached per
    /// Type, so reflection runs once per type.
    /// </summary>
    static FieldInfo[] champs(Type t)
    {
        if (!champs_cache.TryGetValue(t, out FieldInfo[] f))
        {
            f = t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            champs_cache[t] = f;
        }
        return f;
    }
    /// <summary>
    /// Makes a shallow, field-by-field copy using the field list of the static type T, so fields
    /// that exist only on a subclass of the runtime objects are not touched. Non-array reference
    /// fields end up shared between dst and src.
    /// </summary>
    public static void copie<T>(T dst, T src) where T : class
    {
        foreach (FieldInfo c in champs(typeof(T)))
        {
            object v = c.GetValue(src);
            // Arrays never end up shared. A dst array of the same length keeps its identity and
            // receives src's elements; anything else, including a null, is replaced by a shallow
            // clone of src's array.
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
    /// <summary>
    /// Resets o to constructor defaults while keeping the same object, so references to it held
    /// elsewhere stay valid.
    /// </summary>
    public static void raz<T>(T o) where T : class, new()
    {
        copie(o, new T());
    }
    /// <summary>
    /// Reference types with a public parameterless constructor get a fresh instance per slot,
    /// except string, Maillage, Materiau and Ennemi. Those types and value types are cleared to
    /// null or zero, so an Ennemi[] comes out all null.
    /// </summary>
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
    /// <summary>
    /// src's value fields and non-array references are carried over, while its arrays are copied
    /// into arrays owned by the new object.
    /// </summary>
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
    /// <summary>
    /// Works like a C designated initializer. The length is the highest index plus one, unlisted
    /// slots keep their default, and a repeated index keeps its last value. Example: ((2,"a"),
    /// (0,"b")) gives {"b", null, "a"}.
    /// </summary>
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
        // null and "" compare equal, and the comparison is ordinal, so it ignores culture.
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
    /// <summary>
    /// Mirrors a C buffer of taille characters including its terminator, so at most taille − 1
    /// characters remain. Example: ("abcdef", 4) gives "abc", "abc" is returned whole, and taille ≤
    /// 0 gives "".
    /// </summary>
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
            // Works on whole index triples only; a trailing partial triple is left alone.
            uint ia = c.i.d[t], ib = c.i.d[t + 1], ic = c.i.d[t + 2];
            Sommet a = c.s.d[(int)ia], b = c.s.d[(int)ib], d = c.s.d[(int)ic];
            // f is the face normal from the edge cross product, and n is the sum of the vertex
            // normals. When they disagree, the last two indices swap. A zero-area triangle gives a
            // dot product of 0 and is left as it was.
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
        // Indices from src are shifted by dst's vertex count taken before the append, so with 100
        // existing vertices, src index 3 becomes 103.
        uint off = (uint)dst.s.n;
        // Normals go through the transpose of the inverse's linear block, which keeps them
        // perpendicular to the surface under non-uniform scale.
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
        // The order of these five values sets the offsets c_profil_relief reads, with ring value k
        // at anneaux[a·5 + k]; each key needs all five.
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
    /// <summary>
    /// Uniform Catmull-Rom segment from p1 to p2: t = 0 returns p1, t = 1 returns p2, and p0 and p3
    /// only shape the tangents.
    /// </summary>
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
        // Neighbor indices are clamped, so the first and last segments reuse the end key as their
        // missing outer neighbor.
        void ajouter(int i, float t)
        {
            for (int k = 0; k < 5; k++)
                anneaux.Add(catmull(cles[Math.Max(i - 1, 0)][k], cles[i][k],
                    cles[Math.Min(i + 1, nc - 1)][k], cles[Math.Min(i + 2, nc - 1)][k], t));
        }
        // Each segment yields sous_div rings, and the last key is added once at the end. Example:
        // 3 keys with sous_div = 4 give 2 × 4 + 1 = 9 rings; sous_div = 0 leaves one ring and no
        // side faces.
        for (int seg = 0; seg < nc - 1; seg++)
        {
            for (int k = 0; k < sous_div; k++)
                ajouter(seg, (float)k / sous_div);
        }
        for (int k = 0; k < 5; k++)
            anneaux.Add(cles[nc - 1][k]);
        int nanneaux = anneaux.Count / 5;
        // Each ring holds cotes + 1 points: column cotes repeats column 0's angle (TAU), so the
        // seam has two coincident columns. The wrap-around normal lookup below relies on this.
        v3[] pts = new v3[nanneaux * (cotes + 1)];
        for (int a = 0; a < nanneaux; a++)
        {
            for (int s = 0; s <= cotes; s++)
            {
                float th = TAU * s / cotes;
                float ct = cosf_(th);
                // Points with cos θ > 0 (the +z side) use the front radius, the rest use the back
                // radius, and x always uses rx. Example: rx 0.2, front 0.3, back 0.1, dz 0.05 give
                // z = 0.35 at θ = 0 and z = −0.05 at θ = π. Radii are floored at 0.001 so a ring
                // never collapses to a point.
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
                // The cross product's sign depends on the direction of travel, so it is flipped to
                // point away from the ring's axis point (0, y, dz). Where it vanishes, that radial
                // direction is used instead.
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
            // Each cap gets a center vertex and its own copy of the edge ring with a flat normal,
            // so it meets the smooth side at a hard edge. The first ring's cap faces −Y and the
            // last ring's cap faces +Y.
            int ai = q != 0 ? nanneaux - 1 : 0;
            float sens = q != 0 ? 1f : -1f;
            uint centre = c_sommet(c, V3(0f, anneaux[ai * 5], anneaux[ai * 5 + 4]), V3(0f, sens, 0f), BLANC);
            uint bord0 = (uint)c.s.n;
            for (int s = 0; s <= cotes; s++)
                c_sommet(c, pts[ai * (cotes + 1) + s], V3(0f, sens, 0f), BLANC);
            for (int s = 0; s < cotes; s++)
                c_tri(c, centre, bord0 + (uint)s, bord0 + (uint)s + 1);
        }
        // Re-winds every triangle against its vertex normals, so the strip and fan orders above
        // need not agree.
        c_corriger(c);
        return c;
    }
    public static Construction c_ellipsoide(float rx, float ry, float rz, int seg)
    {
        // Rows run from +Y (θ = 0) to −Y over seg / 2 bands, each with seg + 1 points. Example:
        // seg = 14 gives 120 vertices and 196 triangles, of which those at the poles have zero
        // area. The normal (x/rx, y/ry, z/rz) is the gradient, so it stays correct for unequal
        // radii.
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
        // Builds the open band of the ellipsoid between polar angles th0 and th1, measured from
        // +Y, always in 6 rows.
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
    public static Construction c_cylindre(float haut, float bas, float h, int cotes, bool bouchons = true)
    {
        Construction c = new Construction();
        // Radius haut sits at +h/2 and radius bas at −h/2. Example: haut 1, bas 2, h 1 give a side
        // normal of (sin θ, 1, cos θ)/√2, leaning up because the base is wider. Vertices alternate
        // top and bottom, so column s sits at indices 2s and 2s + 1.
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
            for (int bouchon = 0; bouchon < 2; bouchon++)
            {
                float yy = bouchon != 0 ? h / 2f : -h / 2f;
                float rr = bouchon != 0 ? haut : bas;
                v3 n = V3(0f, bouchon != 0 ? 1f : -1f, 0f);
                // A cap with zero or negative radius is skipped, so a cone keeps an open tip
                // instead of a degenerate fan.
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
        // Builds a box of full size t centered on the origin. Each face of FACES (+X, −X, +Y, −Y,
        // +Z, −Z) gets its own four vertices, which keeps the normals flat.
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
                // Corners are n ± u ± v inside the unit cube: bit 0 of q sets the sign on u and
                // bit 1 the sign on v. They are then scaled by the half-size, so t = (2,4,6) puts
                // the +X corners at (1, ±2, ±3).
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
        // h is the total height including both caps, so h ≤ 2r yields a sphere. Example: r 0.1 and
        // h 0.5 give hc = 0.15 and a top at y = 0.25.
        float hc = MathF.Max(h - 2f * r, 0f) / 2f;
        // Rows 0–4 run from the top pole to the equator raised by hc; rows 5–9 run from the
        // equator lowered by hc to the bottom pole. The band between rows 4 and 5 is the straight
        // part.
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
        // Builds a vertical rectangle facing +Z, cut into sub + 1 strips. Rows go from y = h/2
        // downward with two vertices each, so sub = 0 gives a single quad.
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
        return -0.8f + (y + 0.84f) * 1.25f;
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
        // Reads the static shape last set by mo_tete. Styles 1 and 3 have their own branches; any
        // other positive style gets the full beard.
        if (forme_barbe <= 0 || forme_femme > 0.5f)
            return 0f;
        // Weight grows from 0 at z = −0.25 to 1 at z = 1, so the back of the head never carries
        // beard.
        float avant = MathF.Max(d.z + 0.25f, 0f) / 1.25f;
        float m;
        float lisere = gauss((d.y + 0.34f) / 0.035f) * gauss(d.x / 0.2f) * avant;
        if (forme_barbe == 1)
        {
            /* bouc : pointe prolongée par un trait vertical */
            float devant = MathF.Max(d.z, 0f);
            m = MathF.Max(lisere * gauss(d.x / 0.17f),
                lisser(-0.44f, -0.56f, d.y) * gauss(d.x / 0.26f) * devant);
        }
        else if (forme_barbe == 3)
        {
            /* moustache, favoris et collier bas */
            float devant = MathF.Max(d.z, 0f);
            float levre = gauss((d.y + 0.345f) / 0.05f) * gauss(d.x / 0.24f) * devant;
            float favoris = gauss((MathF.Abs(d.x) - 0.2f) / 0.05f)
                * lisser(-0.34f, -0.42f, d.y) * lisser(-0.66f, -0.56f, d.y) * devant;
            float collier = 0.65f * lisser(-0.5f, -0.6f, d.y) * gauss(d.x / 0.45f) * devant;
            /* jugulaire : bord qui remonte latéralement le long de la mâchoire */
            float y0 = lerpf(-0.34f, -0.04f, lisser(0.25f, 0.85f, MathF.Abs(d.x)));
            float jugulaire = 0.18f * lisser(y0 + 0.02f, y0 - 0.06f, d.y)
                * lisser(-0.35f, 0.2f, d.z);
            m = MathF.Max(MathF.Max(MathF.Max(levre, 0.7f * favoris), collier), jugulaire);
        }
        else
        {
            float ax = MathF.Abs(d.x);
            float bas = lerpf(-0.29f, -0.1f, lisser(0.4f, 0.92f, ax));
            // Full beard: the upper edge rises from −0.29 in the middle to −0.1 toward the sides
            // as |x| goes from 0.4 to 0.92.
            m = lisser(bas + 0.02f, bas - 0.14f, d.y);
            float re = lerpf(0.04f, -0.25f, lisser(-0.15f, -0.75f, d.y));
            m *= lisser(re - 0.04f, re + 0.08f, d.z);
            m = MathF.Max(m, lisere);
        }
        /* la bouche reste dégagée */
        m *= 1f - gauss(d.x / 0.22f) * gauss((d.y + 0.48f) / 0.055f);
        // Clamped to [0, 1] because the value fills a vertex color channel and scales the relief
        // thickness.
        return MathF.Min(MathF.Max(m, 0f), 1f);
    }
    static float masque_levres(v3 d)
    {
        d = d_visage(d);
        float devant = MathF.Max(d.z, 0f);
        float y = visage_y(d.y);
        // Peaks at the mouth center that masque_barbe keeps clear. The squared front factor
        // confines it to the face.
        return MathF.Min(1f, 1.7f * gauss(d.x / 0.22f)
            * gauss((y + 0.48f) / 0.06f) * devant * devant);
    }
    public static v3 tete_forme(v3 d)
    {
        // Gives the surface point in direction d: the marched bare radius plus the beard and lip
        // relief. It uses the static shape like tete_champ.
        return add3(tete_nue(d), mul3(tt_axe(d), tete_relief(d)));
    }
    static v3 tete_noeud(int i, int j, v3 d)
    {
        // Table-driven form of tete_forme for grid node (i, j), so tt_cour must hold the table of
        // the current shape.
        return mul3(tt_axe(d), tt_cour.r[i * TT_J + j] + tete_relief(d));
    }
    public static v3 direction(float th, float ph)
    {
        // θ is measured from +Y and φ from +Z toward +X, so θ = π/2, φ = 0 gives (0,0,1), the
        // front of the face.
        return V3(sinf_(th) * sinf_(ph), cosf_(th), sinf_(th) * cosf_(ph));
    }
    // ---- Modèles articulés : un arbre de nœuds (pos, rot, ech) portant des pièces ----
    // Les nœuds sont rangés après leur parent ; le nœud 0 est la racine (parent -1).
    public static Noeud N(Modele m, int i)
    {
        // Noeud is a reference type, so writes through the result, such as N(m, i).ech = …, change
        // the stored node.
        return m.n.d[i];
    }
    public static int mo_piece(Modele m, int parent, Maillage ma, Materiau mat, v3 pos)
    {
        m.n.Ajout(new Noeud { parent = parent, pos = pos, ech = V3(1f, 1f, 1f), teinte = BLANC, visible = true,
            basem = Matrix4x4.identity, monde = Matrix4x4.identity, m = ma, mat = mat });
        // The new index is the previous count. Indices only grow, so a parent created earlier
        // precedes its children, which mo_calculer's single pass needs.
        return m.n.n - 1;
    }
    // Une articulation : un nœud sans maillage.
    public static int mo_pivot(Modele m, int parent, v3 pos)
    {
        return mo_piece(m, parent, null, null, pos);
    }
    // Une pièce de longueur 1 centrée sur son axe Y, tendue de a à b (repère du parent) :
    // la rotation porte Y sur b - a, l'échelle y sur la longueur (x et z sont laissés à l'appelant).
    public static void mo_segment(Modele m, int piece, v3 a, v3 b)
    {
        Noeud o = m.n.d[piece];
        v3 d = sub3(b, a);
        float l = len3(d);
        // Clearing libre makes mo_calculer build the matrix from pos, rot and ech. Example: a =
        // (0,0,0), b = (0,3,0) give pos (0,1.5,0), rot.x = 0 and ech.y = 3. Below length 1e-6 the
        // rotation is left as it was.
        o.libre = false;
        o.pos = mul3(add3(a, b), 0.5f);
        if (l > 1e-6f)
            o.rot = V3((float)Math.Acos(clampf(d.y / l, -1f, 1f)), atan2f_(d.x, d.z), 0f);
        o.ech.y = l;
    }
    // Matrice locale d'un nœud : m4_trs(pos, rot, ech) écrite d'un trait (Ry·Rx·Rz puis l'échelle).
    static Matrix4x4 mo_local(Noeud o)
    {
        // The columns are those of Ry·Rx·Rz scaled by ech.x, ech.y and ech.z, with pos as the last
        // column and (0,0,0,1) as the bottom row.
        float ca = cosf_(o.rot.x), sa = sinf_(o.rot.x), cb = cosf_(o.rot.y), sb = sinf_(o.rot.y);
        float cc = cosf_(o.rot.z), sc = sinf_(o.rot.z);
        float ax = sb * sa, az = cb * sa;
        Matrix4x4 r = new Matrix4x4();
        r.m00 = (cb * cc + ax * sc) * o.ech.x;
        r.m10 = ca * sc * o.ech.x;
        r.m20 = (-sb * cc + az * sc) * o.ech.x;
        r.m01 = (-cb * sc + ax * cc) * o.ech.y;
        r.m11 = ca * cc * o.ech.y;
        r.m21 = (sb * sc + az * cc) * o.ech.y;
        r.m02 = sb * ca * o.ech.z;
        r.m12 = -sa * o.ech.z;
        r.m22 = cb * ca * o.ech.z;
        r.m03 = o.pos.x;
        r.m13 = o.pos.y;
        r.m23 = o.pos.z;
        r.m33 = 1f;
        return r;
    }
    // Matrices monde dans l'ordre des nœuds ; un nœud caché cache sa descendance.
    public static void mo_calculer(Modele m, Matrix4x4 racine)
    {
        // Makes one forward pass, assuming every parent index is lower than its child's. libre
        // nodes use basem as their local matrix verbatim, and roots are placed by racine.
        for (int i = 0; i < m.n.n; i++)
        {
            Noeud o = m.n.d[i];
            Matrix4x4 l = o.libre ? o.basem : mo_local(o);
            if (o.parent < 0)
            {
                o.monde = racine * l;
                o.vis_monde = o.visible;
            }
            else
            {
                Noeud p = m.n.d[o.parent];
                o.monde = p.monde * l;
                o.vis_monde = o.visible && p.vis_monde;
            }
        }
    }
    public static v3 mo_position(Modele m, int i)
    {
        return m4_point(m.n.d[i].monde, V3(0f, 0f, 0f));
    }
    // Copie d'un gabarit : nœuds propres, maillages, matériaux et souplesse partagés.
    public static Modele mo_copier(Modele m)
    {
        Modele c = new Modele();
        for (int i = 0; i < m.n.n; i++)
            c.n.Ajout(m.n.d[i].Clone());
        return c;
    }
    // Libère les maillages pliés propres au modèle (les maillages partagés restent) et le vide.
    public static void mo_liberer(Modele m)
    {
        // A null model is ignored. Afterward the node list is empty, so every saved node index is
        // stale.
        if (m == null)
            return;
        for (int i = 0; i < m.n.n; i++)
        {
            Noeud o = m.n.d[i];
            if (o.dyn != null)
                maillage_liberer(o.dyn);
            o.dyn = null;
        }
        m.n.Vider();
    }
    // Peau souple : les sommets de la pièce à moins de rayon de son bout (direction axe, repère
    // du maillage) suivent l'os a, à moitié si b est l'os porteur, entièrement si b = a.
    // Deux os au plus par pièce (Souplesse.partenaire) ; la pose de construction sert de repos.
    public static void mo_lier(Modele m, int piece, int a, int b, v3 axe, float rayon)
    {
        Noeud o = m.n.d[piece];
        // Nothing changes without a mesh that has CPU-side vertices, or without a positive radius.
        if (o.m == null || o.m.cpu == null || rayon <= 0f)
            return;
        Sommet[] s = o.m.cpu;
        int nb = o.m.nb_sommets;
        Souplesse sp = o.souple;
        if (sp == null)
        {
            // Created on first use with two weights per vertex, one per partner slot; −1 marks a
            // free slot.
            sp = o.souple = new Souplesse { poids = new float[nb * 2], nb_sommets = nb };
            sp.partenaire[0] = sp.partenaire[1] = -1;
        }
        // Computes world matrices with an identity root, so the construction pose becomes the rest
        // pose in which relatif and the lateral split are measured.
        mo_calculer(m, m4_id());
        axe = norm3(axe);
        float bout = -1e9f;
        for (int k = 0; k < nb; k++)
            bout = maxf(bout, dot3(s[k].pos, axe));
        for (int q = 0; q < 2; q++)
        {
            int os = q == 0 ? a : b;
            // Skips a negative bone, the piece's own parent (which it already follows rigidly),
            // and a second pass when b = a.
            if (os < 0 || os == o.parent || (q == 1 && b == a))
                continue;
            // Reuses the slot already bound to this bone, or else the first free slot. A piece
            // bound to two other bones gets −1, and this bone is ignored.
            int e = sp.partenaire[0] == os ? 0 : sp.partenaire[1] == os ? 1 : sp.partenaire[0] < 0 ? 0 : sp.partenaire[1] < 0 ? 1 : -1;
            if (e < 0)
                continue;
            if (sp.partenaire[e] != os)
            {
                sp.partenaire[e] = os;
                sp.relatif[e] = m4_inverse_affine(m.n.d[os].monde) * o.monde;
            }
            float part = a == b ? 1f : 0.5f;
            for (int k = 0; k < nb; k++)
                sp.poids[2 * k + e] = minf(1f, sp.poids[2 * k + e] + part * (1f - lisser(0f, rayon, bout - dot3(s[k].pos, axe))));
        }
        /* deux os sur les mêmes sommets (la jupe sur les deux cuisses) : partage selon l'écart
         * latéral à chacun */
        v3 ax = norm3(m4_dir(o.monde, axe));
        sp.nb = 0;
        for (int k = 0; k < nb; k++)
        {
            float w0 = sp.poids[2 * k], w1 = sp.poids[2 * k + 1];
            // A vertex claimed by both bones for a total above 1 gets each weight divided by its
            // squared lateral distance (+1e-4) to that bone, then normalized. Example: weights 1
            // and 1 at 0.0004 and 0.0016 give about 0.77 and 0.23.
            if (w0 > 0f && w1 > 0f && w0 + w1 > 1f)
            {
                v3 p = m4_point(o.monde, s[k].pos);
                float g0 = 0f, g1 = 0f;
                for (int e = 0; e < 2; e++)
                {
                    Matrix4x4 om = m.n.d[sp.partenaire[e]].monde;
                    v3 dv = sub3(p, V3(om[12], om[13], om[14]));
                    float h = dot3(dv, ax), g = (e == 0 ? w0 : w1) / (dot3(dv, dv) - h * h + 1e-4f);
                    if (e == 0)
                        g0 = g;
                    else
                        g1 = g;
                }
                sp.poids[2 * k] = g0 / (g0 + g1);
                sp.poids[2 * k + 1] = g1 / (g0 + g1);
            }
            if (sp.poids[2 * k] + sp.poids[2 * k + 1] > 0f)
                sp.nb++;
        }
    }
    // Une jointure : les pièces de l'os haut plient vers l'os bas près de la jointure, celles de
    // l'os bas vers l'os haut (mo_lier, rayon r) ; seules les pièces qui atteignent la jointure.
    public static void mo_articuler(Modele m, int haut, int bas, float r)
    {
        mo_calculer(m, m4_id());
        Matrix4x4 hm = m.n.d[haut].monde, bm = m.n.d[bas].monde;
        // The joint is bas's world origin, and vers_bas runs from haut's origin to it.
        v3 jointure = V3(bm[12], bm[13], bm[14]), vers_bas = sub3(jointure, V3(hm[12], hm[13], hm[14]));
        for (int i = 0; i < m.n.n; i++)
        {
            Noeud o = m.n.d[i];
            if (o.m == null || o.m.cpu == null || o.libre || (o.parent != haut && o.parent != bas))
                continue;
            bool dessus = o.parent == haut;
            Matrix4x4 inv = m4_inverse_affine(o.monde);
            // The axis points toward the joint for pieces above it and away from it for pieces
            // below, expressed in each piece's mesh space.
            v3 axe = norm3(m4_dir(inv, dessus ? vers_bas : mul3(vers_bas, -1f)));
            float bout = -1e9f;
            for (int k = 0; k < o.m.nb_sommets; k++)
                bout = maxf(bout, dot3(o.m.cpu[k].pos, axe));
            // Skips a piece whose tip stops more than r short of the joint.
            if (bout < dot3(m4_point(inv, jointure), axe) - r)
                continue;
            // A piece under haut gets mo_lier(bas, bas), so a equals b and vertices near the joint
            // follow bas fully. A piece under bas has bas as its parent, so only haut is bound, at
            // half weight.
            mo_lier(m, i, dessus ? bas : haut, bas, axe, r);
        }
    }
    // ---- La tête : un champ de distance (mètres, face vers +z, origine à hauteur des yeux) ----
    // La forme courante : celle de la tête en construction.
    static float forme_femme, forme_marque;
    /// <summary>
    /// Holds the shape of the head being built. mo_tete sets it; tete_champ, the masks and tete_cle
    /// read it.
    /// </summary>
    static int forme_barbe;
    static TableTete tt_cour;
    // Les rayons sont tabulés sur 221 × 265 directions (θ de 0 à π, φ de −π à π) ; le maillage
    // n'en prend qu'une partie : une ligne sur deux, une colonne sur deux devant, sur quatre derrière.
    const int TT_I = 221, TT_J = 265;
    /// <summary>
    /// The table cache is keyed by femme and marque in hundredths. The template and hair-base
    /// caches use tete_cle, which also includes the beard style.
    /// </summary>
    static readonly Dictionary<int, TableTete> tables_tete = new Dictionary<int, TableTete>();
    static readonly Dictionary<string, Construction> gabarits_tete = new Dictionary<string, Construction>();
    static readonly Dictionary<string, v3[]> assises_cheveux = new Dictionary<string, v3[]>();
    static int[] tt_colonnes;
    /// <summary>
    /// Returns the signed distance to the head, negative inside as tete_rayon expects, built from
    /// smooth unions of ellipsoids, a cone and a sphere. Taking |x| in q mirrors the side features.
    /// f narrows features; g widens the jaw, chin and brow. Early returns skip facial detail behind
    /// z = 0.02 and outside the nose and mouth box.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveOptimization)]
    static float tete_champ(v3 p)
    {
        float f = forme_femme, g = forme_marque * (1f - f);
        v3 q = V3(absf(p.x), p.y, p.z);
        /* crâne, front, face, mâchoire, menton */
        float d = tsd_ell(p, 0f, 0.022f, -0.006f, 0.074f - 0.003f * f, 0.098f - 0.003f * f, 0.094f - 0.003f * f);
        d = tsd_smin(d, tsd_ell(p, 0f, 0.045f, 0.042f, 0.062f, 0.06f, 0.056f - 0.002f * f), 0.02f);
        d = tsd_smin(d, tsd_ell(p, 0f, -0.03f, 0.035f, 0.054f - 0.003f * f, 0.05f, 0.058f), 0.02f);
        d = tsd_smin(d, tsd_ell(p, 0f, -0.06f, 0.028f, 0.05f - 0.005f * f + 0.003f * g, 0.042f, 0.05f), 0.012f);
        d = tsd_smin(d, tsd_ell(p, 0f, -0.09f + 0.003f * f, 0.055f, 0.02f - 0.003f * f + 0.003f * g, 0.019f, 0.019f), 0.01f);
        /* oreilles */
        if (q.x > 0.05f)
            d = tsd_smin(d, tsd_ell(q, 0.075f, -0.002f, -0.008f, 0.01f, 0.029f, 0.018f), 0.008f);
        if (p.z < 0.02f)
            return d;
        /* pommettes, arcades, orbites */
        v3 oe = tete_oeil_centre(1f);
        d = tsd_smin(d, tsd_ell(q, 0.041f, -0.012f, 0.056f, 0.018f, 0.012f, 0.016f), 0.012f);
        d = tsd_smin(d, tsd_ell(q, 0.024f, 0.024f, 0.079f - 0.003f * f, 0.022f, 0.008f + 0.002f * g, 0.012f), 0.008f);
        // Carves the eye sockets by smooth subtraction: the max with the negated ellipsoid.
        d = tsd_smax(d, -tsd_ell(q, oe.x, oe.y, oe.z + 0.007f, 0.0175f, 0.0125f, 0.016f), 0.005f);
        if (q.x > 0.035f || p.y > 0.03f || p.y < -0.08f || p.z < 0.065f)
            return d;
        /* nez : arête, bout, ailes */
        d = tsd_smin(d, tsd_cone(p, 0f, 0.014f, 0.088f, 0f, -0.024f, 0.107f - 0.003f * f, 0.0055f - 0.001f * f, 0.008f - 0.001f * f), 0.007f);
        d = tsd_smin(d, tsd_boule(p, 0f, -0.026f, 0.1035f - 0.003f * f, 0.0095f - 0.0012f * f), 0.005f);
        d = tsd_smin(d, tsd_ell(q, 0.011f, -0.031f, 0.095f - 0.002f * f, 0.0075f, 0.006f, 0.0065f), 0.005f);
        /* lèvres et fente de la bouche */
        d = tsd_smin(d, tsd_ell(p, 0f, -0.047f, 0.092f, 0.021f, 0.0065f, 0.009f), 0.006f);
        d = tsd_smin(d, tsd_ell(p, 0f, -0.059f, 0.089f, 0.018f, 0.0065f + 0.001f * f, 0.009f), 0.006f);
        return tsd_smax(d, -tsd_ell(p, 0f, -0.053f, 0.097f, 0.02f, 0.0012f, 0.01f), 0.002f);
    }
    // Rayon de la surface dans la direction d (unitaire), en venant du dehors.
    static float tete_rayon(v3 d)
    {
        // Marches inward from r = 0.17 in steps of 0.8 × distance (at least 0.2 mm), for up to 64
        // steps. When a step lands inside, 8 bisections shrink the bracket to 1/256 of that step.
        // A start that is already inside returns 0.17.
        float r = 0.17f, f = tete_champ(mul3(d, r));
        for (int k = 0; k < 64 && f > 1e-5f; k++)
        {
            float pas = maxf(f * 0.8f, 2e-4f);
            float f2 = tete_champ(mul3(d, r - pas));
            if (f2 < 0f)
            {
                /* la surface est franchie : dichotomie */
                float a = r - pas, b = r;
                for (int n = 0; n < 8; n++)
                {
                    float m = 0.5f * (a + b);
                    if (tete_champ(mul3(d, m)) < 0f)
                        a = m;
                    else
                        b = m;
                }
                return 0.5f * (a + b);
            }
            r -= pas;
            f = f2;
        }
        return r;
    }
    public static v3 tt_axe(v3 d)
    {
        return norm3(d);
    }
    public static v3 tete_nue(v3 d)
    {
        v3 a = tt_axe(d);
        return mul3(a, tete_rayon(a));
    }
    // Relief fin ajouté au rayon : l'épaisseur de la barbe, le renflement des lèvres.
    public static float tete_relief(v3 d)
    {
        // Adds at most 5.5 mm of beard and 1.2 mm of lips where the masks peak at 1.
        v3 a = tt_axe(d);
        return 0.0055f * masque_barbe(a) + 0.0012f * masque_levres(a);
    }
    // Direction -> repère du visage des masques (barbe, lèvres) : y étiré, centré sous le nez.
    static v3 d_visage(v3 d)
    {
        // y is stretched by 1.75 and raised by 0.123 before renormalizing, so mask coordinates
        // differ from the raw direction.
        return norm3(V3(d.x, 1.75f * d.y + 0.123f, d.z));
    }
    static int tt_indice(int i, int j)
    {
        return i * TT_J + j;
    }
    static int[] tete_colonnes()
    {
        // Starting at front column 132 (φ = 0), keeps every second column up to 198 (φ = π/2),
        // then every fourth up to 262, plus 264: 51 columns. Mirroring them as 264 − j gives 101
        // ascending columns.
        if (tt_colonnes != null)
            return tt_colonnes;
        List<int> l = new List<int>();
        for (int j = TT_J / 2; j < TT_J - 1; j += j < 198 ? 2 : 4)
            l.Add(j);
        l.Add(TT_J - 1);
        int n = l.Count;
        tt_colonnes = new int[2 * n - 1];
        for (int k = 0; k < n; k++)
        {
            tt_colonnes[n - 1 + k] = l[k];
            tt_colonnes[n - 1 - k] = TT_J - 1 - l[k];
        }
        return tt_colonnes;
    }
    static v3 tt_direction(int i, int j)
    {
        // Row i gives θ = π·i/220 and column j gives φ = −π + 2π·j/264, so columns j and 264 − j
        // are mirror images in x.
        return direction(PI * i / (TT_I - 1), -PI + TAU * j / (TT_J - 1));
    }
    // Table des rayons, normales et occultation d'une forme (symétrique : la moitié est calculée).
    public static TableTete tete_table(float femme, float marque)
    {
        // Example key: femme 0.5 and marque 0.25 give 50025. The field is sampled through the
        // static forme_femme and forme_marque, so those must already hold the same values, as
        // mo_tete ensures.
        int cle = (int)(femme * 100f + 0.5f) * 1000 + (int)(marque * 100f + 0.5f);
        if (tables_tete.TryGetValue(cle, out TableTete t))
            return t;
        t = new TableTete();
        int[] col = tete_colonnes();
        // Fills only even rows and tete_colonnes columns, the entries tete_noeud and
        // tete_construction read. Each right-half value is written to both mirror entries.
        for (int i = 0; i < TT_I; i += 2)
            foreach (int j in col)
            {
                if (j < TT_J / 2)
                    continue;
                v3 d = tt_axe(tt_direction(i, j));
                float r = tete_rayon(d);
                v3 p = mul3(d, r);
                /* normale par le gradient, occultation par deux pas le long de la normale */
                const float e = 0.0008f;
                // The four corner samples of a tetrahedron give the gradient with four field
                // evaluations.
                float c0 = tete_champ(V3(p.x + e, p.y - e, p.z - e)), c1 = tete_champ(V3(p.x - e, p.y - e, p.z + e));
                float c2 = tete_champ(V3(p.x - e, p.y + e, p.z - e)), c3 = tete_champ(V3(p.x + e, p.y + e, p.z + e));
                v3 n = norm3(V3(c0 - c1 - c2 + c3, -c0 - c1 + c2 + c3, -c0 + c1 - c2 + c3));
                float occ = 0f;
                for (int k = 1; k <= 2; k++)
                {
                    float h = 0.008f * k;
                    // Probes at 8 mm and 16 mm along the normal. Fields of 0.004 and 0.016 give
                    // occ 0.5 and ao 0.7; open space gives ao 1, and ao never drops below 0.4.
                    occ += maxf(h - tete_champ(add3(p, mul3(n, h))), 0f) / h;
                }
                float ao = clampf(1f - 0.6f * occ, 0.4f, 1f);
                int a = tt_indice(i, j), b = tt_indice(i, TT_J - 1 - j);
                t.r[a] = t.r[b] = r;
                t.ao[a] = t.ao[b] = ao;
                t.n[a] = n;
                t.n[b] = V3(-n.x, n.y, n.z);
            }
        tables_tete[cle] = t;
        return t;
    }
    // Le gabarit du visage d'une forme et d'une barbe : sommets de la table plus le relief ;
    // la couleur des sommets garde les masques (lèvres, barbe, cheveux).
    static Construction tete_gabarit()
    {
        // Cached per tete_cle because the relief and masks also depend on the beard style. The
        // vertex order (rows, then tete_colonnes) must match tete_construction's loop.
        string cle = tete_cle();
        if (gabarits_tete.TryGetValue(cle, out Construction c))
            return c;
        c = new Construction();
        int[] col = tete_colonnes();
        int nl = 0;
        for (int i = 0; i < TT_I; i += 2, nl++)
            foreach (int j in col)
            {
                v3 d = tt_direction(i, j), a = tt_axe(d);
                c_sommet(c, tete_noeud(i, j, d), tt_cour.n[tt_indice(i, j)],
                    V3(masque_levres(a), masque_barbe(a), masque_cheveux(a)));
            }
        // 111 rows by 101 columns make 11211 vertices and 22000 triangles.
        int nc = col.Length;
        for (int l = 0; l < nl - 1; l++)
            for (int s = 0; s < nc - 1; s++)
            {
                uint p = (uint)(l * nc + s), q = p + (uint)nc;
                c_tri(c, p, q, p + 1);
                c_tri(c, p + 1, q, q + 1);
            }
        c_corriger(c);
        gabarits_tete[cle] = c;
        return c;
    }
    // Le maillage du visage aux couleurs d'une tête : peau, lèvres, barbe, cuir chevelu, occultation.
    public static Construction tete_construction(v3 peau, v3 poil)
    {
        // Template vertex k matches node (i, j) because both loops walk rows, then tete_colonnes,
        // in the same order.
        Construction g = tete_gabarit(), c = new Construction();
        int[] col = tete_colonnes();
        v3 levres = mul33(peau, V3(0.86f, 0.6f, 0.58f));
        int k = 0;
        for (int i = 0; i < TT_I; i += 2)
            foreach (int j in col)
            {
                Sommet s = g.s.d[k++];
                // Skin blends to lips by the x mask, then to hair color by the beard mask, then
                // toward 0.9 × hair by 0.65 × the scalp mask, and is finally darkened by the
                // occlusion.
                v3 cc = lerp3(lerp3(peau, levres, s.col.x), poil, s.col.y);
                cc = lerp3(cc, mul3(poil, 0.9f), 0.65f * s.col.z);
                c_sommet(c, s.pos, s.nor, mul3(cc, tt_cour.ao[tt_indice(i, j)]));
            }
        for (int t = 0; t < g.i.n; t++)
            c.i.Ajout(g.i.d[t]);
        return c;
    }
    // Clé de la forme courante (tête, barbe) des caches.
    static string tete_cle()
    {
        // fmt is culture-invariant, so keys match everywhere. Example: femme 1, marque 0.3 and
        // beard 2 give "100 30 2".
        return fmt("%d %d %d", (int)(forme_femme * 100f + 0.5f), (int)(forme_marque * 100f + 0.5f), forme_barbe);
    }
    // Directions de la calotte de cheveux (CH_I × CH_J) puis du haut du rideau (CH_R), derrière les oreilles.
    const int CH_I = 44, CH_J = 96, CH_R = 40;
    static float ch_phi(int j)
    {
        // Column j from 0 to 40 spans φ from 1.3 around the back to about −1.3, with the middle
        // column near π.
        float phi = 1.3f + (TAU - 2.6f) * j / CH_R;
        return phi > PI ? phi - TAU : phi;
    }
    static v3 ch_direction(int k)
    {
        int n = (CH_I + 1) * (CH_J + 1);
        // The first 4365 indices form the cap grid: θ = 0.05 × row down to 2.2, with φ over 97
        // columns. The next 41 indices lie on θ = 1.75 along ch_phi.
        return k < n ? direction(2.2f * (k / (CH_J + 1)) / CH_I, -PI + TAU * (k % (CH_J + 1)) / CH_J) : direction(1.75f, ch_phi(k - n));
    }
    // Points du cuir chevelu sous ces directions (tete_forme), par forme.
    static v3[] chevelure_assise()
    {
        // One array of 4406 scalp points per shape key, computed with tete_forme rather than read
        // from the table.
        string cle = tete_cle();
        if (assises_cheveux.TryGetValue(cle, out v3[] a))
            return a;
        a = new v3[(CH_I + 1) * (CH_J + 1) + CH_R + 1];
        for (int k = 0; k < a.Length; k++)
            a[k] = tete_forme(ch_direction(k));
        assises_cheveux[cle] = a;
        return a;
    }
    // La chevelure : une calotte posée sur le cuir chevelu, épaisse selon la longueur ;
    // au-delà de 5 cm, un rideau tombe derrière les oreilles en s'évasant.
    public static Construction chevelure_construction(float longueur)
    {
        Construction c = new Construction();
        v3[] a = chevelure_assise();
        // Thickness is 5 mm plus 3 cm × length, with the length capped at 0.3: a length of 0.1
        // gives 8 mm, and the maximum is 14 mm.
        float ep = 0.005f + 0.03f * clampf(longueur, 0f, 0.3f);
        int n = (CH_I + 1) * (CH_J + 1);
        float[] masque = new float[n];
        for (int k = 0; k < n; k++)
        {
            v3 d = ch_direction(k);
            masque[k] = masque_cheveux(d);
            c_sommet(c, add3(a[k], mul3(d, 0.0015f + ep * lisser(0f, 0.6f, masque[k]))), d, BLANC);
        }
        for (int i = 0; i < CH_I; i++)
            for (int j = 0; j < CH_J; j++)
            {
                int p = i * (CH_J + 1) + j, q = p + CH_J + 1;
                // Drops a cell if any corner's mask is below 0.4, which cuts the cap along the
                // hairline.
                if (minf(minf(masque[p], masque[p + 1]), minf(masque[q], masque[q + 1])) < 0.4f)
                    continue;
                c_tri(c, (uint)p, (uint)q, (uint)p + 1);
                c_tri(c, (uint)p + 1, (uint)q, (uint)q + 1);
            }
        float chute = longueur - 0.05f;
        if (chute > 0f)
        {
            const int NK = 8;
            uint base_r = (uint)c.s.n;
            for (int j = 0; j <= CH_R; j++)
            {
                v3 d = ch_direction(n + j), hor = norm3(V3(d.x, 0f, d.z));
                v3 haut = add3(a[n + j], mul3(d, ep * 0.8f));
                // Strand length fades in over |φ| from 1.3 to 1.9, so the curtain is zero length
                // at its ends and full length toward the back.
                float l = chute * lisser(1.3f, 1.9f, absf(ch_phi(j)));
                for (int k = 0; k <= NK; k++)
                {
                    float s = l * k / NK;
                    // Each row drops by s and flares out by 0.18 s. With a length of 0.25, a full
                    // strand ends 0.2 lower and 0.036 further out.
                    c_sommet(c, add3(haut, add3(V3(0f, -s, 0f), mul3(hor, 0.18f * s))), hor, BLANC);
                }
            }
            for (int j = 0; j < CH_R; j++)
                for (int k = 0; k < NK; k++)
                {
                    uint p = base_r + (uint)(j * (NK + 1) + k), q = p + NK + 1;
                    c_tri(c, p, q, p + 1);
                    c_tri(c, p + 1, q, q + 1);
                }
        }
        c_corriger(c);
        return c;
    }
    // ---- Têtes des modèles : visage partagé, yeux, paupières, cils, sourcils, chevelure ----
    const float PAUPIERE_OUVERTE = -0.2f, PAUPIERE_FERMEE = 0.85f;
    static readonly Dictionary<string, Maillage> tetes_maillages = new Dictionary<string, Maillage>();
    static readonly Dictionary<string, Maillage> chevelures = new Dictionary<string, Maillage>();
    static Maillage m_globe, m_iris, m_pupille, m_paup_haut, m_paup_bas, m_cils, m_sourcil;
    static Materiau mt_blanc_oeil, mt_pupille;
    // Maillage partagé par tous les modèles : hors de toute collecte.
    static Maillage envoyer_partage(Construction c)
    {
        // The previous setting is restored afterward, so nested calls keep the caller's state.
        bool prec = collecte_suspendre(true);
        Maillage m = envoyer(c);
        collecte_suspendre(prec);
        return m;
    }
    static void tete_yeux_init()
    {
        if (m_globe != null)
            return;
        // The globe is a unit sphere scaled per head by tete_r_oeil. The lids (1.1, 1.07) and
        // lashes (1.15) sit just outside it, while the brow is sized directly in meters.
        m_globe = envoyer_partage(c_ellipsoide(1f, 1f, 1f, 14));
        m_iris = envoyer_partage(c_ellipsoide(0.5f, 0.5f, 0.14f, 12));
        m_pupille = envoyer_partage(c_ellipsoide(0.22f, 0.22f, 0.08f, 8));
        m_paup_haut = envoyer_partage(c_calotte(1.1f, 1.1f, 1.1f, 0f, 1.25f, 16));
        m_paup_bas = envoyer_partage(c_calotte(1.07f, 1.07f, 1.07f, 1.95f, 2.8f, 16));
        m_cils = envoyer_partage(c_calotte(1.15f, 1.15f, 1.15f, 1.1f, 1.25f, 16));
        m_sourcil = envoyer_partage(c_ellipsoide(0.019f, 0.0032f, 0.0065f, 10));
        mt_blanc_oeil = mat_simple(RVB(0.93f, 0.91f, 0.87f));
        mt_blanc_oeil.brillant = true;
        mt_pupille = mat_simple(RVB(0.02f, 0.02f, 0.02f));
        mt_pupille.brillant = true;
    }
    // La tête : visage (partagé entre têtes de même forme, barbe et couleurs), globes, iris,
    // pupilles, paupières (la haute tourne autour du centre de l'œil), cils, sourcils.
    // Le nœud rendu porte le visage ; l'appelant en fixe pos et ech.
    public static int mo_tete(Modele m, int parent, Visage v)
    {
        // The static shape is set before any table, key or template use, and it stays set after
        // return for mo_chevelure.
        forme_femme = v.femme;
        forme_marque = v.marque;
        forme_barbe = v.barbe;
        tt_cour = tete_table(v.femme, v.marque);
        string cle = tete_cle() + fmt(" %.3f %.3f %.3f %.3f %.3f %.3f", v.peau.x, v.peau.y, v.peau.z, v.poil.x, v.poil.y, v.poil.z);
        if (tetes_maillages.TryGetValue(cle, out Maillage visage))
            tetes_partagees++;
        else
        {
            tetes_maillages[cle] = visage = envoyer_partage(tete_construction(v.peau, v.poil));
            tetes_construites++;
        }
        tete_yeux_init();
        // The face material is white because the mesh carries its colors per vertex.
        Materiau peau = mat_simple(BLANC), paupiere = mat_simple(v.peau);
        peau.peau = paupiere.peau = true;
        peau.enveloppe = paupiere.enveloppe = 0.6f;
        Materiau iris = mat_simple(v.iris), cil = mat_simple(mul3(v.poil, 0.35f)), sourcil = mat_simple(v.poil);
        iris.brillant = true;
        sourcil.cheveux = true;
        // Makes 15 nodes: the face, then per eye a globe, iris, pupil, lower lid, upper lid,
        // lashes and brow. Iris and pupil hang under the globe, and the lashes under the upper
        // lid.
        int t = mo_piece(m, parent, visage, peau, V3(0f, 0f, 0f));
        float re = tete_r_oeil();
        v3 r3 = V3(re, re, re);
        for (int k = 0; k < 2; k++)
        {
            // k = 0 is the +x eye; s mirrors the eye center, brow position and brow turn for the
            // other side.
            float s = k == 0 ? 1f : -1f;
            v3 c = v.centre_oeil[k] = tete_oeil_centre(s);
            int globe = mo_piece(m, t, m_globe, mt_blanc_oeil, c);
            N(m, globe).ech = r3;
            mo_piece(m, globe, m_iris, iris, V3(0f, 0f, 0.9f));
            mo_piece(m, globe, m_pupille, mt_pupille, V3(0f, 0f, 1f));
            N(m, mo_piece(m, t, m_paup_bas, paupiere, c)).ech = r3;
            int ph = v.paup_haut[k] = mo_piece(m, t, m_paup_haut, paupiere, c);
            N(m, ph).ech = r3;
            N(m, ph).rot.x = PAUPIERE_OUVERTE;
            v.cils[k] = mo_piece(m, ph, m_cils, cil, V3(0f, 0f, 0f));
            /* sourcil posé sur l'arcade, la queue plus basse et plus en arrière */
            v3 d = norm3(V3(s * 0.027f, 0.026f, 0.09f));
            int sc = v.sourcils[k] = mo_piece(m, t, m_sourcil, sourcil, add3(tete_forme(d), mul3(d, 0.0015f)));
            N(m, sc).rot = V3(0f, s * 0.35f, -s * 0.12f);
            // At femme = 1 the brow scale is (0.95, 0.7, 0.8).
            N(m, sc).ech = V3(1f - 0.05f * v.femme, 1f - 0.3f * v.femme, 1f - 0.2f * v.femme);
        }
        return t;
    }
    // La chevelure de la tête construite en dernier : maillage partagé par forme et longueur,
    // matériau propre (couleur, balancement et flottement animés par l'appelant).
    public static int mo_chevelure(Modele m, int tete, v3 couleur, float longueur)
    {
        // The key uses the shape of the last mo_tete call, so hair must follow its head. Each call
        // gets a new material even when the mesh is shared.
        string cle = tete_cle() + fmt(" %.3f", longueur);
        if (!chevelures.TryGetValue(cle, out Maillage ma))
            chevelures[cle] = ma = envoyer_partage(chevelure_construction(longueur));
        Materiau mt = mat_simple(couleur);
        mt.cheveux = mt.souple = mt.double_face = true;
        mt.souple_haut = -0.02f;
        mt.souple_long = maxf(longueur, 0.05f);
        return mo_piece(m, tete, ma, mt, V3(0f, 0f, 0f));
    }
    // Paupières hautes : ouvertes (0) à fermées (1) ; les cils les suivent.
    public static void visage_cligner(Modele m, Visage v, float fermeture)
    {
        // fermeture 0.5 gives 0.325 rad. Index 0 is the face in mo_tete's layout, so the bounds
        // checks skip indices that don't fit. The change shows after the next mo_calculer.
        float a = lerpf(PAUPIERE_OUVERTE, PAUPIERE_FERMEE, clampf(fermeture, 0f, 1f));
        for (int k = 0; k < 2; k++)
            if (v.paup_haut[k] > 0 && v.paup_haut[k] < m.n.n)
                m.n.d[v.paup_haut[k]].rot.x = a;
    }
    // Les six faces d'une boîte : normales ±X, ±Y, ±Z.
    static readonly float[,] FACES = { { 1f, 0f, 0f }, { -1f, 0f, 0f }, { 0f, 1f, 0f }, { 0f, -1f, 0f }, { 0f, 0f, 1f }, { 0f, 0f, -1f } };
    // Les doigts de la main en champ de distance (index, majeur, annulaire, auriculaire) : x, descente
    // de la jointure, 4 rayons de la base au bout, 3 longueurs de phalanges, écart
    // (d'après C_silhouette.MAIN_LONG, MAIN_RAYON, MAIN_JOINTURE).
    static readonly float[,] SD_DOIGTS = {
        { -0.027f, 0.044f, 0.0095f, 0.0088f, 0.0080f, 0.0070f, 0.042f, 0.026f, 0.021f, -0.10f },
        { -0.009f, 0.047f, 0.0098f, 0.0091f, 0.0082f, 0.0072f, 0.047f, 0.029f, 0.022f, -0.03f },
        { 0.009f, 0.045f, 0.0093f, 0.0086f, 0.0078f, 0.0068f, 0.044f, 0.027f, 0.021f, 0.04f },
        { 0.026f, 0.040f, 0.0082f, 0.0076f, 0.0069f, 0.0061f, 0.035f, 0.021f, 0.018f, 0.12f } };
}
