/*
 * Gathers C-style helpers and game math behind one static class: constants and colours, writing to
 * the error stream, variable lookup, string-to-number parsing, a sscanf family, screen capture,
 * float wrappers, angle, vector and colour helpers, a xorshift32 generator and value noise. Every
 * sscanf overload hands the text and format to sscanf_valeurs, which returns a list of boxed
 * numbers that the overload copies into its ref arguments in order. The shared state is
 * graine_globale, which every call to hasard advances, plus the C_banc and plat flags that exit
 * and rendu_capture read or set. Noise functions derive every node value from hasard_u32 on a
 * local hashed state, so they never touch the global seed.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using UnityEngine;

public static partial class J
{
    // ---- constantes ----
    public const float PI = 3.14159265f, TAU = 6.2831853f, HALF_PI = PI / 2;
    public const int MAX_ENNEMIS = 640;
    public const int T_F11 = 87;                        // code de la touche F11 (construire_codes)
    public const float EXPO_ACES = 0.5f;
    // Niveaux d'eau : la mer, le lac, le marais.
    public const float NIVEAU_MER = -0.8f, NIVEAU_EAU = -0.6f, NIVEAU_MARAIS = -0.35f;
    public const float CHATEAU_DEMI = 120f, HAMEAU_Z = -10f, LAC_MORT_R = 156f;
    public static readonly v3 BLANC = new v3(1, 1, 1);
    public static readonly Coul4 OR_ = new Coul4(.95f, .78f, .35f, 1), PARCHEMIN = new Coul4(.92f, .87f, .76f, 1),
        PARCHEMIN_PALE = new Coul4(.65f, .62f, .56f, 1);

    // ---- à la manière du C : sortie d'erreur, variables, conversions ----
    public static readonly Flux stderr = new Flux();
    // Écrit sur la sortie d'erreur du processus.
    public static void fprintf(Flux f, string format, params object[] a) { Console.Error.Write(fmt(format, a)); }
    // Les variables données après -banc d'abord, puis l'environnement du processus.
    public static Var getenv(string nom) { return Var.de(C_banc.variable(nom) ?? Environment.GetEnvironmentVariable(nom)); }
    // Signe et chiffres en tête ; 0 s'il n'y en a pas.
    public static int atoi(string s)
    {
        // A null string reads as 0, the same result as text with no leading digits.
        if (s == null) return 0;
        // The value builds up in a long, so one digit past the int range cannot wrap before the
        // clamp below.
        int i = 0, signe = 1; long v = 0;
        while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
        // At most one sign is taken; "--5" stops at the second '-' and gives 0.
        if (i < s.Length && (s[i] == '-' || s[i] == '+')) { if (s[i] == '-') signe = -1; i++; }
        while (i < s.Length && s[i] >= '0' && s[i] <= '9' && v < int.MaxValue) v = v * 10 + (s[i++] - '0');
        // The sign is applied before clamping, so "-9999999999" gives int.MinValue and "  -42abc"
        // gives -42.
        return (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, signe * v));
    }
    /// <summary>
    /// Returns the value of the longest prefix of the trimmed text that parses as a number in
    /// invariant culture, so '.' is always the decimal mark.
    /// </summary>
    public static double atof(string s)
    {
        // Null gives 0, as does text with no parsable prefix, including the empty string.
        if (s == null) return 0;
        s = s.Trim();
        // Tries prefixes from longest to shortest, one character shorter each time: "3.5kg" fails
        // as "3.5kg" and "3.5k", then "3.5" gives 3.5. The cost grows with the square of the
        // length, which matters only for long inputs.
        for (int n = s.Length; n > 0; n--)
            if (double.TryParse(s.Substring(0, n), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double v)) return v;
        return 0;
    }
    /// <summary>
    /// Ordinal search; returns the rest of s from the first match, or null when either argument is
    /// null or there is no match. An empty t matches at index 0 and returns all of s.
    /// </summary>
    public static string strstr(string s, string t) { int i = s == null || t == null ? -1 : s.IndexOf(t, StringComparison.Ordinal); return i < 0 ? null : s.Substring(i); }
    /// <summary>
    /// Returns the rest of s from the first occurrence of c, or null when s is null or c is absent.
    /// </summary>
    public static string strchr(string s, char c) { int i = s == null ? -1 : s.IndexOf(c); return i < 0 ? null : s.Substring(i); }
    // Fin du scénario de banc : le journal est vidé, la partie s'arrête à la fin de l'image.
    public static void exit(int code) { C_banc.vider(); C_banc.sortir = true; plat.quitter = true; }

    // ---- sscanf ----
    public static int sscanf(string s, string f, ref int a0, ref int a1)
    { var v = sscanf_valeurs(s, f, out var l);
        if (v > 0) a0 = (int)Convert.ToDouble(l[0]);
        if (v > 1) a1 = (int)Convert.ToDouble(l[1]);
        return v; }

    /// <summary>
    /// Int overloads exist for two and for six to fourteen outputs. The returned count is the
    /// number of conversions that succeeded, which can exceed the number of ref arguments when the
    /// format holds more conversions; the extra values are dropped.
    /// </summary>
    public static int sscanf(string s, string f, ref int a0, ref int a1, ref int a2, ref int a3, ref int a4, ref int a5)
    { var v = sscanf_valeurs(s, f, out var l);
        if (v > 0) a0 = (int)Convert.ToDouble(l[0]);
        if (v > 1) a1 = (int)Convert.ToDouble(l[1]);
        if (v > 2) a2 = (int)Convert.ToDouble(l[2]);
        if (v > 3) a3 = (int)Convert.ToDouble(l[3]);
        if (v > 4) a4 = (int)Convert.ToDouble(l[4]);
        if (v > 5) a5 = (int)Convert.ToDouble(l[5]);
        return v; }

    public static int sscanf(string s, string f, ref int a0, ref int a1, ref int a2, ref int a3, ref int a4, ref int a5, ref int a6)
    { var v = sscanf_valeurs(s, f, out var l);
        if (v > 0) a0 = (int)Convert.ToDouble(l[0]);
        if (v > 1) a1 = (int)Convert.ToDouble(l[1]);
        if (v > 2) a2 = (int)Convert.ToDouble(l[2]);
        if (v > 3) a3 = (int)Convert.ToDouble(l[3]);
        if (v > 4) a4 = (int)Convert.ToDouble(l[4]);
        if (v > 5) a5 = (int)Convert.ToDouble(l[5]);
        if (v > 6) a6 = (int)Convert.ToDouble(l[6]);
        return v; }

    public static int sscanf(string s, string f, ref int a0, ref int a1, ref int a2, ref int a3, ref int a4, ref int a5, ref int a6, ref int a7)
    { var v = sscanf_valeurs(s, f, out var l);
        if (v > 0) a0 = (int)Convert.ToDouble(l[0]);
        if (v > 1) a1 = (int)Convert.ToDouble(l[1]);
        if (v > 2) a2 = (int)Convert.ToDouble(l[2]);
        if (v > 3) a3 = (int)Convert.ToDouble(l[3]);
        if (v > 4) a4 = (int)Convert.ToDouble(l[4]);
        if (v > 5) a5 = (int)Convert.ToDouble(l[5]);
        if (v > 6) a6 = (int)Convert.ToDouble(l[6]);
        if (v > 7) a7 = (int)Convert.ToDouble(l[7]);
        return v; }

    public static int sscanf(string s, string f, ref int a0, ref int a1, ref int a2, ref int a3, ref int a4, ref int a5, ref int a6, ref int a7, ref int a8)
    { var v = sscanf_valeurs(s, f, out var l);
        if (v > 0) a0 = (int)Convert.ToDouble(l[0]);
        if (v > 1) a1 = (int)Convert.ToDouble(l[1]);
        if (v > 2) a2 = (int)Convert.ToDouble(l[2]);
        if (v > 3) a3 = (int)Convert.ToDouble(l[3]);
        if (v > 4) a4 = (int)Convert.ToDouble(l[4]);
        if (v > 5) a5 = (int)Convert.ToDouble(l[5]);
        if (v > 6) a6 = (int)Convert.ToDouble(l[6]);
        if (v > 7) a7 = (int)Convert.ToDouble(l[7]);
        if (v > 8) a8 = (int)Convert.ToDouble(l[8]);
        return v; }

    public static int sscanf(string s, string f, ref int a0, ref int a1, ref int a2, ref int a3, ref int a4, ref int a5, ref int a6, ref int a7, ref int a8, ref int a9)
    { var v = sscanf_valeurs(s, f, out var l);
        if (v > 0) a0 = (int)Convert.ToDouble(l[0]);
        if (v > 1) a1 = (int)Convert.ToDouble(l[1]);
        if (v > 2) a2 = (int)Convert.ToDouble(l[2]);
        if (v > 3) a3 = (int)Convert.ToDouble(l[3]);
        if (v > 4) a4 = (int)Convert.ToDouble(l[4]);
        if (v > 5) a5 = (int)Convert.ToDouble(l[5]);
        if (v > 6) a6 = (int)Convert.ToDouble(l[6]);
        if (v > 7) a7 = (int)Convert.ToDouble(l[7]);
        if (v > 8) a8 = (int)Convert.ToDouble(l[8]);
        if (v > 9) a9 = (int)Convert.ToDouble(l[9]);
        return v; }

    public static int sscanf(string s, string f, ref int a0, ref int a1, ref int a2, ref int a3, ref int a4, ref int a5, ref int a6, ref int a7, ref int a8, ref int a9, ref int a10)
    { var v = sscanf_valeurs(s, f, out var l);
        if (v > 0) a0 = (int)Convert.ToDouble(l[0]);
        if (v > 1) a1 = (int)Convert.ToDouble(l[1]);
        if (v > 2) a2 = (int)Convert.ToDouble(l[2]);
        if (v > 3) a3 = (int)Convert.ToDouble(l[3]);
        if (v > 4) a4 = (int)Convert.ToDouble(l[4]);
        if (v > 5) a5 = (int)Convert.ToDouble(l[5]);
        if (v > 6) a6 = (int)Convert.ToDouble(l[6]);
        if (v > 7) a7 = (int)Convert.ToDouble(l[7]);
        if (v > 8) a8 = (int)Convert.ToDouble(l[8]);
        if (v > 9) a9 = (int)Convert.ToDouble(l[9]);
        if (v > 10) a10 = (int)Convert.ToDouble(l[10]);
        return v; }

    public static int sscanf(string s, string f, ref int a0, ref int a1, ref int a2, ref int a3, ref int a4, ref int a5, ref int a6, ref int a7, ref int a8, ref int a9, ref int a10, ref int a11)
    { var v = sscanf_valeurs(s, f, out var l);
        if (v > 0) a0 = (int)Convert.ToDouble(l[0]);
        if (v > 1) a1 = (int)Convert.ToDouble(l[1]);
        if (v > 2) a2 = (int)Convert.ToDouble(l[2]);
        if (v > 3) a3 = (int)Convert.ToDouble(l[3]);
        if (v > 4) a4 = (int)Convert.ToDouble(l[4]);
        if (v > 5) a5 = (int)Convert.ToDouble(l[5]);
        if (v > 6) a6 = (int)Convert.ToDouble(l[6]);
        if (v > 7) a7 = (int)Convert.ToDouble(l[7]);
        if (v > 8) a8 = (int)Convert.ToDouble(l[8]);
        if (v > 9) a9 = (int)Convert.ToDouble(l[9]);
        if (v > 10) a10 = (int)Convert.ToDouble(l[10]);
        if (v > 11) a11 = (int)Convert.ToDouble(l[11]);
        return v; }

    public static int sscanf(string s, string f, ref int a0, ref int a1, ref int a2, ref int a3, ref int a4, ref int a5, ref int a6, ref int a7, ref int a8, ref int a9, ref int a10, ref int a11, ref int a12)
    { var v = sscanf_valeurs(s, f, out var l);
        if (v > 0) a0 = (int)Convert.ToDouble(l[0]);
        if (v > 1) a1 = (int)Convert.ToDouble(l[1]);
        if (v > 2) a2 = (int)Convert.ToDouble(l[2]);
        if (v > 3) a3 = (int)Convert.ToDouble(l[3]);
        if (v > 4) a4 = (int)Convert.ToDouble(l[4]);
        if (v > 5) a5 = (int)Convert.ToDouble(l[5]);
        if (v > 6) a6 = (int)Convert.ToDouble(l[6]);
        if (v > 7) a7 = (int)Convert.ToDouble(l[7]);
        if (v > 8) a8 = (int)Convert.ToDouble(l[8]);
        if (v > 9) a9 = (int)Convert.ToDouble(l[9]);
        if (v > 10) a10 = (int)Convert.ToDouble(l[10]);
        if (v > 11) a11 = (int)Convert.ToDouble(l[11]);
        if (v > 12) a12 = (int)Convert.ToDouble(l[12]);
        return v; }

    public static int sscanf(string s, string f, ref int a0, ref int a1, ref int a2, ref int a3, ref int a4, ref int a5, ref int a6, ref int a7, ref int a8, ref int a9, ref int a10, ref int a11, ref int a12, ref int a13)
    { var v = sscanf_valeurs(s, f, out var l);
        if (v > 0) a0 = (int)Convert.ToDouble(l[0]);
        if (v > 1) a1 = (int)Convert.ToDouble(l[1]);
        if (v > 2) a2 = (int)Convert.ToDouble(l[2]);
        if (v > 3) a3 = (int)Convert.ToDouble(l[3]);
        if (v > 4) a4 = (int)Convert.ToDouble(l[4]);
        if (v > 5) a5 = (int)Convert.ToDouble(l[5]);
        if (v > 6) a6 = (int)Convert.ToDouble(l[6]);
        if (v > 7) a7 = (int)Convert.ToDouble(l[7]);
        if (v > 8) a8 = (int)Convert.ToDouble(l[8]);
        if (v > 9) a9 = (int)Convert.ToDouble(l[9]);
        if (v > 10) a10 = (int)Convert.ToDouble(l[10]);
        if (v > 11) a11 = (int)Convert.ToDouble(l[11]);
        if (v > 12) a12 = (int)Convert.ToDouble(l[12]);
        if (v > 13) a13 = (int)Convert.ToDouble(l[13]);
        return v; }

    /// <summary>
    /// Float overloads take one to fourteen outputs. Values come back as boxed int for %d or double
    /// otherwise, and are narrowed to the nearest float, so "0.1" lands on the float closest to
    /// 0.1.
    /// </summary>
    public static int sscanf(string s, string f, ref float a0)
    { var v = sscanf_valeurs(s, f, out var l);
        if (v > 0) a0 = (float)Convert.ToDouble(l[0]);
        return v; }

    public static int sscanf(string s, string f,
        ref float a0, ref float a1)
    { var v = sscanf_valeurs(s, f, out var l);
        if(v>0)a0=(float)Convert.ToDouble(l[0]);
        if(v>1)a1=(float)Convert.ToDouble(l[1]);
        return v; }

    public static int sscanf(string s, string f,
        ref float a0, ref float a1, ref float a2)
    { var v = sscanf_valeurs(s, f, out var l);
        if(v>0)a0=(float)Convert.ToDouble(l[0]);
        if(v>1)a1=(float)Convert.ToDouble(l[1]);
        if(v>2)a2=(float)Convert.ToDouble(l[2]);
        return v; }

    public static int sscanf(string s, string f,
        ref float a0, ref float a1, ref float a2, ref float a3)
    { var v = sscanf_valeurs(s, f, out var l);
        if(v>0)a0=(float)Convert.ToDouble(l[0]);
        if(v>1)a1=(float)Convert.ToDouble(l[1]);
        if(v>2)a2=(float)Convert.ToDouble(l[2]);
        if(v>3)a3=(float)Convert.ToDouble(l[3]);
        return v; }

    public static int sscanf(string s, string f,
        ref float a0, ref float a1, ref float a2, ref float a3, ref float a4)
    { var v = sscanf_valeurs(s, f, out var l);
        if(v>0)a0=(float)Convert.ToDouble(l[0]);
        if(v>1)a1=(float)Convert.ToDouble(l[1]);
        if(v>2)a2=(float)Convert.ToDouble(l[2]);
        if(v>3)a3=(float)Convert.ToDouble(l[3]);
        if(v>4)a4=(float)Convert.ToDouble(l[4]);
        return v; }

    public static int sscanf(string s, string f,
        ref float a0, ref float a1, ref float a2, ref float a3, ref float a4, ref float a5)
    { var v = sscanf_valeurs(s, f, out var l);
        if(v>0)a0=(float)Convert.ToDouble(l[0]);
        if(v>1)a1=(float)Convert.ToDouble(l[1]);
        if(v>2)a2=(float)Convert.ToDouble(l[2]);
        if(v>3)a3=(float)Convert.ToDouble(l[3]);
        if(v>4)a4=(float)Convert.ToDouble(l[4]);
        if(v>5)a5=(float)Convert.ToDouble(l[5]);
        return v; }

    public static int sscanf(string s, string f,
        ref float a0, ref float a1, ref float a2, ref float a3, ref float a4, ref float a5, ref float a6)
    { var v = sscanf_valeurs(s, f, out var l);
        if(v>0)a0=(float)Convert.ToDouble(l[0]);
        if(v>1)a1=(float)Convert.ToDouble(l[1]);
        if(v>2)a2=(float)Convert.ToDouble(l[2]);
        if(v>3)a3=(float)Convert.ToDouble(l[3]);
        if(v>4)a4=(float)Convert.ToDouble(l[4]);
        if(v>5)a5=(float)Convert.ToDouble(l[5]);
        if(v>6)a6=(float)Convert.ToDouble(l[6]);
        return v; }

    public static int sscanf(string s, string f,
        ref float a0, ref float a1, ref float a2, ref float a3, ref float a4, ref float a5, ref float a6, ref float a7)
    { var v = sscanf_valeurs(s, f, out var l);
        if(v>0)a0=(float)Convert.ToDouble(l[0]);
        if(v>1)a1=(float)Convert.ToDouble(l[1]);
        if(v>2)a2=(float)Convert.ToDouble(l[2]);
        if(v>3)a3=(float)Convert.ToDouble(l[3]);
        if(v>4)a4=(float)Convert.ToDouble(l[4]);
        if(v>5)a5=(float)Convert.ToDouble(l[5]);
        if(v>6)a6=(float)Convert.ToDouble(l[6]);
        if(v>7)a7=(float)Convert.ToDouble(l[7]);
        return v; }

    public static int sscanf(string s, string f,
        ref float a0, ref float a1, ref float a2, ref float a3, ref float a4, ref float a5, ref float a6, ref float a7, ref float a8)
    { var v = sscanf_valeurs(s, f, out var l);
        if(v>0)a0=(float)Convert.ToDouble(l[0]);
        if(v>1)a1=(float)Convert.ToDouble(l[1]);
        if(v>2)a2=(float)Convert.ToDouble(l[2]);
        if(v>3)a3=(float)Convert.ToDouble(l[3]);
        if(v>4)a4=(float)Convert.ToDouble(l[4]);
        if(v>5)a5=(float)Convert.ToDouble(l[5]);
        if(v>6)a6=(float)Convert.ToDouble(l[6]);
        if(v>7)a7=(float)Convert.ToDouble(l[7]);
        if(v>8)a8=(float)Convert.ToDouble(l[8]);
        return v; }

    public static int sscanf(string s, string f,
        ref float a0, ref float a1, ref float a2, ref float a3, ref float a4, ref float a5, ref float a6, ref float a7, ref float a8, ref float a9)
    { var v = sscanf_valeurs(s, f, out var l);
        if(v>0)a0=(float)Convert.ToDouble(l[0]);
        if(v>1)a1=(float)Convert.ToDouble(l[1]);
        if(v>2)a2=(float)Convert.ToDouble(l[2]);
        if(v>3)a3=(float)Convert.ToDouble(l[3]);
        if(v>4)a4=(float)Convert.ToDouble(l[4]);
        if(v>5)a5=(float)Convert.ToDouble(l[5]);
        if(v>6)a6=(float)Convert.ToDouble(l[6]);
        if(v>7)a7=(float)Convert.ToDouble(l[7]);
        if(v>8)a8=(float)Convert.ToDouble(l[8]);
        if(v>9)a9=(float)Convert.ToDouble(l[9]);
        return v; }

    public static int sscanf(string s, string f,
        ref float a0, ref float a1, ref float a2, ref float a3, ref float a4, ref float a5, ref float a6, ref float a7, ref float a8, ref float a9, ref float a10)
    { var v = sscanf_valeurs(s, f, out var l);
        if(v>0)a0=(float)Convert.ToDouble(l[0]);
        if(v>1)a1=(float)Convert.ToDouble(l[1]);
        if(v>2)a2=(float)Convert.ToDouble(l[2]);
        if(v>3)a3=(float)Convert.ToDouble(l[3]);
        if(v>4)a4=(float)Convert.ToDouble(l[4]);
        if(v>5)a5=(float)Convert.ToDouble(l[5]);
        if(v>6)a6=(float)Convert.ToDouble(l[6]);
        if(v>7)a7=(float)Convert.ToDouble(l[7]);
        if(v>8)a8=(float)Convert.ToDouble(l[8]);
        if(v>9)a9=(float)Convert.ToDouble(l[9]);
        if(v>10)a10=(float)Convert.ToDouble(l[10]);
        return v; }

    public static int sscanf(string s, string f,
        ref float a0, ref float a1, ref float a2, ref float a3, ref float a4, ref float a5, ref float a6, ref float a7, ref float a8, ref float a9, ref float a10, ref float a11)
    { var v = sscanf_valeurs(s, f, out var l);
        if(v>0)a0=(float)Convert.ToDouble(l[0]);
        if(v>1)a1=(float)Convert.ToDouble(l[1]);
        if(v>2)a2=(float)Convert.ToDouble(l[2]);
        if(v>3)a3=(float)Convert.ToDouble(l[3]);
        if(v>4)a4=(float)Convert.ToDouble(l[4]);
        if(v>5)a5=(float)Convert.ToDouble(l[5]);
        if(v>6)a6=(float)Convert.ToDouble(l[6]);
        if(v>7)a7=(float)Convert.ToDouble(l[7]);
        if(v>8)a8=(float)Convert.ToDouble(l[8]);
        if(v>9)a9=(float)Convert.ToDouble(l[9]);
        if(v>10)a10=(float)Convert.ToDouble(l[10]);
        if(v>11)a11=(float)Convert.ToDouble(l[11]);
        return v; }

    public static int sscanf(string s, string f,
        ref float a0, ref float a1, ref float a2, ref float a3, ref float a4, ref float a5, ref float a6, ref float a7, ref float a8, ref float a9, ref float a10, ref float a11, ref float a12)
    { var v = sscanf_valeurs(s, f, out var l);
        if(v>0)a0=(float)Convert.ToDouble(l[0]);
        if(v>1)a1=(float)Convert.ToDouble(l[1]);
        if(v>2)a2=(float)Convert.ToDouble(l[2]);
        if(v>3)a3=(float)Convert.ToDouble(l[3]);
        if(v>4)a4=(float)Convert.ToDouble(l[4]);
        if(v>5)a5=(float)Convert.ToDouble(l[5]);
        if(v>6)a6=(float)Convert.ToDouble(l[6]);
        if(v>7)a7=(float)Convert.ToDouble(l[7]);
        if(v>8)a8=(float)Convert.ToDouble(l[8]);
        if(v>9)a9=(float)Convert.ToDouble(l[9]);
        if(v>10)a10=(float)Convert.ToDouble(l[10]);
        if(v>11)a11=(float)Convert.ToDouble(l[11]);
        if(v>12)a12=(float)Convert.ToDouble(l[12]);
        return v; }

    public static int sscanf(string s, string f,
        ref float a0, ref float a1, ref float a2, ref float a3, ref float a4, ref float a5, ref float a6, ref float a7, ref float a8, ref float a9, ref float a10, ref float a11, ref float a12, ref float a13)
    { var v = sscanf_valeurs(s, f, out var l);
        if(v>0)a0=(float)Convert.ToDouble(l[0]);
        if(v>1)a1=(float)Convert.ToDouble(l[1]);
        if(v>2)a2=(float)Convert.ToDouble(l[2]);
        if(v>3)a3=(float)Convert.ToDouble(l[3]);
        if(v>4)a4=(float)Convert.ToDouble(l[4]);
        if(v>5)a5=(float)Convert.ToDouble(l[5]);
        if(v>6)a6=(float)Convert.ToDouble(l[6]);
        if(v>7)a7=(float)Convert.ToDouble(l[7]);
        if(v>8)a8=(float)Convert.ToDouble(l[8]);
        if(v>9)a9=(float)Convert.ToDouble(l[9]);
        if(v>10)a10=(float)Convert.ToDouble(l[10]);
        if(v>11)a11=(float)Convert.ToDouble(l[11]);
        if(v>12)a12=(float)Convert.ToDouble(l[12]);
        if(v>13)a13=(float)Convert.ToDouble(l[13]);
        return v; }

    /// <summary>
    /// Walks the format once with a single cursor i into s and stops at the first mismatch,
    /// returning how many values were read so far. Text left after the format ends is ignored.
    /// </summary>
    public static int sscanf_valeurs(string s, string f, out List<object> valeurs)
    {
        // The list is created before the null check, so callers always get a non-null list, empty
        // when s is null.
        valeurs = new List<object>();
        if (s == null) return 0;
        int i=0;
        // Each format character is one of three cases: a conversion ('%' plus one letter),
        // whitespace, or a literal that must match exactly.
        for(int k=0; k<f.Length; k++){
            char fc=f[k];
            // A '%' at the very end of the format has no letter after it and falls to the literal
            // branch, where it must match a '%' in s.
            if(fc=='%' && k+1<f.Length){
                char spec=f[++k];
                while(i<s.Length && char.IsWhiteSpace(s[i])) i++;
                // Every conversion first skips leading whitespace, so "%d%d" reads "3 4" as two
                // values.
                int dep=i;
                // One optional sign is allowed before the digits.
                if(i<s.Length && (s[i]=='-'||s[i]=='+')) i++;
                // Digits are always accepted. Only 'f' also accepts '.', 'e', 'E' and a sign right
                // after an exponent letter, so "1.5e-3," yields the token "1.5e-3". Any other
                // letter, such as 'i', reads digits only.
                while(i<s.Length && (char.IsDigit(s[i]) ||
                   (spec=='f' && (s[i]=='.'||s[i]=='e'||s[i]=='E'
                      || ((s[i]=='-'||s[i]=='+') && i>0 && (s[i-1]=='e'||s[i-1]=='E')))))
                ) i++;
                // No characters read, or a single character that is not a digit (a lone sign, '.'
                // or 'e'), counts as a failure and ends the scan.
                if(i==dep || (i==dep+1 && !char.IsDigit(s[dep]))) return valeurs.Count;
                // The token can still be malformed, such as "1.2.3"; atof then keeps its longest
                // valid prefix and gives 1.2.
                string tok=s.Substring(dep,i-dep);
                // Only 'd' yields an int; every other letter is stored as a double from atof.
                if(spec=='d') valeurs.Add((object)atoi(tok));
                else          valeurs.Add((object)atof(tok));
            } else if(char.IsWhiteSpace(fc)){
                while(i<s.Length && char.IsWhiteSpace(s[i])) i++;
            } else {
                // A literal must equal the next input character. With format "%d,%d", "3, 4" gives
                // 2 because the second %d skips the space, but "3;4" gives 1.
                if(i>=s.Length || s[i]!=fc) return valeurs.Count;
                i++;
            }
        }
        // Reaching the end of the format is success; the count equals the number of conversions in
        // it.
        return valeurs.Count;
    }

    // Capture PNG du rendu. Sans banc actif (C_banc.dossier non initialise), aucun fichier sur disque.
    public static void rendu_capture(string chemin)
    {
        // Returns before any capture when C_banc.dossier is null.
        if (C_banc.dossier == null) return;
        // ChangeExtension replaces or adds the extension, so "vue.jpg" and "vue" both become
        // "vue.png" inside the folder. A rooted path makes Path.Combine return that path alone,
        // ignoring the folder.
        UnityEngine.ScreenCapture.CaptureScreenshot(System.IO.Path.Combine(C_banc.dossier, System.IO.Path.ChangeExtension(chemin, ".png")));
    }

    // ---- fonctions standard ----
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int MIN(int a,int b){ return a<b?a:b; }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int MAX(int a,int b){ return a>b?a:b; }

    /// <summary>
    /// These wrappers compute in double and narrow the result to float.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float sinf_(float x)  { return (float)Math.Sin((double)x); }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float cosf_(float x)  { return (float)Math.Cos((double)x); }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float sqrtf_(float x) { return (float)Math.Sqrt((double)x); }

    /// <summary>
    /// Negative zero is not below zero and comes back unchanged.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float absf(float x)   { return x< 0f ? -x : x; }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float atan2f_(float y,float x)
        { return (float)Math.Atan2((double)y, (double)x); }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float expf_(float x)  { return (float)Math.Exp((double)x); }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float powf_(float a,float b)
        { return (float)Math.Pow((double)a, (double)b); }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float floorf_(float x){ return (float)Math.Floor((double)x); }

    /// <summary>
    /// C# float % keeps the sign of the dividend: fmodf(-1, 3) is -1, not 2.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float fmodf(float a,float b){ return a%b; }

    /// <summary>
    /// Below a returns a before b is tested, so when a &gt; b any x below a gives a. A NaN x fails
    /// both tests and comes back as NaN.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float clampf(float x,float a,float b)
        { return x<a?a:(x>b?b:x); }

    /// <summary>
    /// t is not clamped: t = 2 gives 2b - a, an extrapolation past b.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float lerpf(float a,float b,float t)
        { return a+(b-a)*t; }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float minf(float a,float b){ return a<b?a:b; }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float maxf(float a,float b){ return a>b?a:b; }

    /// <summary>
    /// Zero, negative zero and NaN all give 1.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float signf(float x){ return x<0f?-1f:1f; }

    // smoothstep entre a et b
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float lisser(float a, float b, float t)
        { t = clampf((t-a)/(b-a), 0f, 1f); return t*t*(3f-2f*t); }

    /// <summary>
    /// Bell curve with peak 1 at t = 0; t = 1 gives about 0.368 and t = 2 about 0.018.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float gauss(float t){ return expf_(-t*t); }

    // angle le plus court (dans [-PI,PI])
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float angle_vers(float de, float vers)
    {
        // Shifting by PI before the modulo and back after keeps the result in [-PI, PI). C# %
        // keeps the sign of its left side, hence the correction below. Example de = 3, vers = -3:
        // -6 + PI = -2.858, plus TAU = 3.425, minus PI = 0.283, a short turn across the ±PI seam
        // rather than -6.
        float d = (vers-de + PI) % TAU;
        if(d<0f) d+=TAU;
        return d-PI;
    }

    /// <summary>
    /// The result is not wrapped: a = 3, b = -3, t = 1 gives 3.283, the same direction as -3 but
    /// outside [-PI, PI].
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float lerp_angle(float a, float b, float t)
        { return a + angle_vers(a,b)*t; }

    /// <summary>
    /// Shared by every call to hasard, so the sequence depends on how many calls came earlier. It
    /// starts non-zero, and a xorshift step maps any non-zero state to a non-zero one, so it never
    /// reaches zero.
    /// </summary>
    static uint graine_globale = 12345;

    // PRNG xorshift32 local — pas la graine globale
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static uint hasard_u32(ref uint g)
    {
        // One xorshift32 step (shifts 13, 17, 5) that writes the new state back through the ref. A
        // zero state stays zero forever, which is why bruit_noeud replaces a zero hash.
        uint x = g;
        x ^= x<<13;
        x ^= x>>17;
        x ^= x<<5;
        g   = x;
        return x;
    }

    /// <summary>
    /// Keeps the low 24 bits and divides by 2^24; 24 bits fit exactly in a float mantissa, so the
    /// result lies in [0, 1) and never rounds up to 1. The largest value is 16777215/16777216,
    /// about 0.99999994.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float hasard()
        { return (hasard_u32(ref graine_globale) & 0xFFFFFFu)
            / 16777216f; }

    /// <summary>
    /// Gives values in [a, b) when a &lt; b; with a &gt; b the range is reversed, (b, a].
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float hasard_entre(float a, float b)
        { return a + (b-a)*hasard(); }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static v2 V2(float x, float y) => new v2(x, y);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static v3 V3(float x, float y, float z) => new v3(x, y, z);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static v4 V4(float x, float y, float z, float w) => new v4(x, y, z, w);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static v3 add3(v3 a, v3 b)=>new v3(a.x+b.x,a.y+b.y,a.z+b.z);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static v3 sub3(v3 a, v3 b)=>new v3(a.x-b.x,a.y-b.y,a.z-b.z);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static v3 mul3(v3 a, float s)=>new v3(a.x*s,a.y*s,a.z*s);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static v3 mul33(v3 a, v3 b)=>new v3(a.x*b.x,a.y*b.y,a.z*b.z);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float dot3(v3 a, v3 b)=>a.x*b.x+a.y*b.y+a.z*b.z;

    /// <summary>
    /// Right-handed cross product: cross3((1,0,0),(0,1,0)) is (0,0,1).
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static v3 cross3(v3 a, v3 b)=>new v3(
        a.y*b.z-a.z*b.y,
        a.z*b.x-a.x*b.z,
        a.x*b.y-a.y*b.x);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float len3(v3 a)=>sqrtf_(dot3(a,a));

    /// <summary>
    /// Normalises by multiplying by 1/length.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static v3 norm3(v3 a){
        float l=len3(a);
        // A length at or below 1e-9 returns straight up (0, 1, 0) instead of dividing by almost
        // zero, so the result is always unit length.
        return l>1e-9f ? mul3(a,1f/l) : new v3(0f,1f,0f);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static v3 lerp3(v3 a, v3 b, float t)
        { return new v3(lerpf(a.x,b.x,t),
                        lerpf(a.y,b.y,t),
                        lerpf(a.z,b.z,t)); }
    /// <summary>
    /// Distance in the horizontal x/z plane only; any height difference does not count.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float dist2d(float ax, float az, float bx, float bz)
    {
        float dx = ax - bx, dz = az - bz;
        return sqrtf_(dx*dx + dz*dz);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float len2(v2 a) => sqrtf_(a.x * a.x + a.y * a.y);

    /// <summary>
    /// Builds a colour as a v3 with no alpha; use C4 when an alpha is needed.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static v3 RVB(float r, float g, float b) => new v3(r, g, b);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Coul4 C4(float r, float g, float b, float a) => new Coul4(r, g, b, a);

    // HSV (h/s/v en 0..1) -> RGB
    public static v3 hsv(float h, float s, float v)
    {
        // Wraps the hue into [0, 1): 1.25 becomes 0.25 and -0.25 becomes 0.75.
        h = h % 1f; if (h < 0f) h += 1f;
        // h6 is the sector (0 to 5) of the colour wheel and f how far along it the hue lies.
        float h6 = floorf_(h * 6f), f = h * 6f - h6;
        float p = v * (1f - s), q = v * (1f - f * s), t = v * (1f - (1f - f) * s);
        // The % 6 folds a sector of 6, which float rounding of h * 6 can produce for h just under
        // 1, back to red. Example h = 0.5, s = 1, v = 1: sector 3, f = 0, so p = 0, q = 1 and the
        // result is (0, 1, 1), cyan.
        switch ((int)h6 % 6)
        {
            case 0: return RVB(v, t, p);
            case 1: return RVB(q, v, p);
            case 2: return RVB(p, v, t);
            case 3: return RVB(p, q, v);
            case 4: return RVB(t, p, v);
            default: return RVB(v, p, q);
        }
    }

    // ---- primitives 4x4 (column-major Unity, multiplie la matrice gauche) ----
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Matrix4x4 m4_id() { return Matrix4x4.identity; }

    /// <summary>
    /// Unity matrix product: applied to a column vector, b acts first, then a.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Matrix4x4 m4_mul(Matrix4x4 a, Matrix4x4 b) { return a * b; }

    // ---- bruit de valeur : hasard aux nœuds d'une grille entière, interpolé en douceur ----
    // Valeur d'un nœud dans [0, 1[ ; periode > 0 replie la grille (texture tuilable).
    static float bruit_noeud(int x, int y, int z, uint graine, int periode)
    {
        // A positive period wraps x and y only; z is never wrapped. Taking the modulo twice keeps
        // negative coordinates in range: x = -1 with period 4 gives 3.
        if (periode > 0)
        {
            x = ((x % periode) + periode) % periode;
            y = ((y % periode) + periode) % periode;
        }
        // Mixes the coordinates and seed with large odd multipliers, wrapping modulo 2^32. The +1
        // means a seed of 0 still changes the hash.
        uint h = (uint)x * 73856093u ^ (uint)y * 19349663u ^ (uint)z * 83492791u ^ (graine + 1u) * 2654435761u;
        // A zero hash would stay zero under hasard_u32 and give the same node value everywhere
        // such a hash occurs.
        if (h == 0)
            h = 0x9E3779B9u;
        // The first xorshift step is thrown away; the node value comes from the second, taken
        // through the same 24-bit scaling as hasard, so it lies in [0, 1).
        hasard_u32(ref h);
        return (hasard_u32(ref h) & 0xFFFFFFu) / 16777216f;
    }
    static float bruit2_p(float x, float z, int graine, int periode)
    {
        // floor rounds toward minus infinity, so x = -0.3 gives cell -1 with fraction 0.7, keeping
        // the fractions in [0, 1) on both sides of zero.
        float fx = floorf_(x), fz = floorf_(z);
        int ix = (int)fx, iz = (int)fz;
        float u = x - fx, w = z - fz;
        // Smoothstep weights have zero slope at the nodes, so the surface has no creases along
        // cell edges.
        u = u * u * (3f - 2f * u);
        w = w * w * (3f - 2f * w);
        // A negative seed is reinterpreted bit for bit as an unsigned value.
        uint g = (uint)graine;
        float a = lerpf(bruit_noeud(ix, iz, 0, g, periode), bruit_noeud(ix + 1, iz, 0, g, periode), u);
        float b = lerpf(bruit_noeud(ix, iz + 1, 0, g, periode), bruit_noeud(ix + 1, iz + 1, 0, g, periode), u);
        // Bilinear blend of the four corner nodes; subtracting 0.5 centres the result, which lies
        // in [-0.5, 0.5) since each node lies in [0, 1).
        return lerpf(a, b, w) - 0.5f;
    }
    // Bruit 2D signé dans [-0.5, 0.5], pas de 1.
    public static float bruit2(float x, float z, int graine)
    {
        // A period of 0 turns off wrapping, so the grid does not repeat.
        return bruit2_p(x, z, graine, 0);
    }
    // Octaves de bruit2 (fréquence doublée, amplitude moitié), normalisées : environ [-0.5, 0.5].
    public static float fbm2(float x, float z, int graine, int octaves)
    {
        // s is the weighted sum, a the current octave's weight and t the sum of weights used to
        // normalise.
        float s = 0f, a = 1f, t = 0f;
        for (int o = 0; o < octaves; o++)
        {
            // Each octave uses its own seed, offset by 101, so octaves do not repeat one another's
            // values.
            s += a * bruit2(x, z, graine + o * 101);
            t += a;
            // A factor of 2.03 rather than 2 and the offsets keep the octaves' grids from lining
            // up.
            x = x * 2.03f + 17.1f;
            z = z * 2.03f - 9.7f;
            a *= 0.5f;
        }
        // Dividing by the weight total (1.75 for three octaves) keeps a weighted mean of values in
        // [-0.5, 0.5) in that range; zero or negative octaves return 0.
        return t > 0f ? s / t : 0f;
    }
    // Bruit 3D dans [0, 1], pas de 1.
    public static float bruit3c(v3 p, uint graine)
    {
        // Same flooring and smoothstep weighting as bruit2_p, on three axes and without wrapping.
        float fx = floorf_(p.x), fy = floorf_(p.y), fz = floorf_(p.z);
        int ix = (int)fx, iy = (int)fy, iz = (int)fz;
        float u = p.x - fx, v = p.y - fy, w = p.z - fz;
        u = u * u * (3f - 2f * u);
        v = v * v * (3f - 2f * v);
        w = w * w * (3f - 2f * w);
        // Bilinear blend of the four nodes in layer iz + k, weighted by u along x and v along y.
        float plan(int k)
        {
            float a = lerpf(bruit_noeud(ix, iy, iz + k, graine, 0), bruit_noeud(ix + 1, iy, iz + k, graine, 0), u);
            float b = lerpf(bruit_noeud(ix, iy + 1, iz + k, graine, 0), bruit_noeud(ix + 1, iy + 1, iz + k, graine, 0), u);
            return lerpf(a, b, v);
        }
        // Blends the two z layers by w, eight node lookups in all; every node lies in [0, 1), so
        // the result stays below 1.
        return lerpf(plan(0), plan(1), w);
    }
}
