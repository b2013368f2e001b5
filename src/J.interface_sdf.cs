using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UIElements;
using Button = UnityEngine.UIElements.Button;
using static J;

// La couche HOST : tout ce qui touche Unity (surface, entrées, rendu, UI, physique, médias).
public static partial class J
{
    // ===================================================================
    //  RENDU 3D (caméra, lumières, brume, tonemapping, reflet de ciel)
    // ===================================================================

    static ReflectionProbe sonde;
    static float sonde_t = -1f;                 // négatif : le reflet n'a jamais été rendu
    static Vector3 sonde_soleil;
    static int hd_etat;                         // 0 rien, 1 demandée, 2 à lire
    static RenderTexture rt_hd;
    static string hd_fichier;

    public static void rendu_fin_3d()
    {
        Scene sc = scene;
        cam.transform.position = M(sc.cam_pos);
        v3 sens = sub3(sc.cam_cible, sc.cam_pos);
        // LookRotation needs a non-zero direction; when target equals position the previous
        // rotation is kept.
        if (len3(sens) > 1e-5f) cam.transform.rotation = Quaternion.LookRotation(M(sens), Vector3.up);
        cam.fieldOfView = sc.fov;
        v3 sd = norm3(sc.soleil_dir);
        // The light shines along −soleil_dir, so soleil_dir points toward the sun.
        soleil.transform.rotation = Quaternion.LookRotation(-M(sd), Vector3.up);
        v3 col = lin(sc.soleil_col);
        float pk = maxf(col.x, maxf(col.y, col.z));
        // Colour is divided by its peak so the brightest channel is 1, and intensity carries the
        // magnitude. For example, (2, 1, 0.5) gives colour (1, 0.5, 0.25).gamma and intensity 2 ×
        // 2.2 = 4.4. Without the 1e-4 guard a black sun would divide by zero.
        soleil.color = (pk > 1e-4f) ? new Color(col.x / pk, col.y / pk, col.z / pk).gamma : Color.black;
        soleil.intensity = pk * 2.2f;
        soleil.enabled = pk > 0.002f;
        for (int k = 0; k < 12; k++)
        {
            var fe = feux_u[k];
            // Only the first nb_feux of the 12 Unity lights are used; the rest are switched off
            // each frame.
            if (k >= sc.nb_feux) { fe.enabled = false; continue; }
            Lumiere li = sc.feux[k];
            float lp = maxf(li.col.x, maxf(li.col.y, li.col.z));
            fe.enabled = lp > 0.001f;
            fe.transform.position = M(li.pos);
            // la couleur est stockée en linéaire → Color (qui attend du sRGB) passe par .gamma
            fe.color = (lp > 0.001f) ? new Color(li.col.x / lp, li.col.y / lp, li.col.z / lp).gamma : Color.black;
            fe.intensity = lp * 2.5f;
            fe.range = li.portee * 1.6f;
        }
        // ciel : gradient zénith/horizon/brume, calé sur l'éclairage du ciel et du sol.
        // Le zénith est désaturé à moitié vers sa luminance, légèrement bleutée.
        v3 ciel0 = lin(sc.ciel_haut);
        v3 sol0 = lin(sc.sol_ambiant);
        {
            // Rec. 709 luminance weights.
            float lumciel = ciel0.x * 0.2126f + ciel0.y * 0.7152f + ciel0.z * 0.0722f;
            const float SAT = 0.5f;
            // Half toward grey, with blue weighted 1.08 and red 0.96. For example, (0.2, 0.4, 0.8)
            // has luminance ≈ 0.387 and becomes ≈ (0.286, 0.394, 0.609).
            ciel0 = new v3(lumciel * SAT * 0.96f + ciel0.x * (1.0f - SAT), lumciel * SAT * 1.0f + ciel0.y * (1.0f - SAT), lumciel * SAT * 1.08f + ciel0.z * (1.0f - SAT));
        var hsl = new SphericalHarmonicsL2();       // éclairage diffus du ciel et du sol
            v3 teinte = mul3(add3(ciel0, sol0), 0.5f);
            hsl.AddAmbientLight(new Color(sol0.x * 0.7f, sol0.y * 0.7f, sol0.z * 0.7f));
            v3 dir = mul3(sub3(ciel0, sol0), 0.7f);
            // Only the sky-over-ground surplus lights from above; negative channels are clamped to
            // 0.
            hsl.AddDirectionalLight(Vector3.up, new Color(maxf(dir.x, 0), maxf(dir.y, 0), maxf(dir.z, 0)), 1.0f);
            RenderSettings.ambientProbe = hsl;
            RenderSettings.ambientLight = new Color(teinte.x, teinte.y, teinte.z);
        }
        RenderSettings.fogColor = new Color(sc.brume_col.x, sc.brume_col.y, sc.brume_col.z);
        RenderSettings.fogDensity = sc.brume_densite * 0.9f;
        mat_ciel.SetVector("_CielHaut", G(sc.ciel_haut, 1f));
        mat_ciel.SetVector("_CielHorizon", G(sc.ciel_horizon, 1f));
        mat_ciel.SetVector("_CielBrume", G(sc.brume_col, 1f));
        mat_ciel.SetVector("_SoleilCol", G(sc.soleil_col, 1f));
        mat_ciel.SetVector("_SoleilDir", M(sd));
        // Exposure is converted to stops (log2). Exposure 2 gives 1 + EXPO_ACES, and the 0.01
        // floor keeps log away from 0.
        reglage.postExposure.Override(Mathf.Log(maxf(sc.exposition, 0.01f), 2f) + EXPO_ACES);
        reglage.saturation.Override((sc.saturation - 1f) * 100f - 4f); // ACES sur-sature : on retient
        reglage.contrast.Override((sc.contraste - 1f) * 100f - 6f);
        // Paramètres globaux de scène, repris par les autres shaders,
        // sans passer le matériau en instance.
        Shader.SetGlobalVector("_BrocCielHaut", G(sc.ciel_haut, 1f));
        Shader.SetGlobalVector("_BrocCielHorizon", G(sc.ciel_horizon, 1f));
        Shader.SetGlobalVector("_BrocCielBrume", G(sc.brume_col, 1f));
        Shader.SetGlobalVector("_BrocSoleilCol", G(sc.soleil_col, 1f));
        Shader.SetGlobalVector("_BrocSoleilDir", M(sd));
        reflet_ciel_maj(sd);
        // This only retargets the camera for this frame's draw. capture_hd_lire reads the pixels
        // on a later call and puts the target back to the screen, so step 2 must not be skipped.
        if (hd_etat == 1)
        {
            if (!rt_hd) rt_hd = new RenderTexture(1920, 1080, 24, RenderTextureFormat.ARGB32);
            cam.targetTexture = rt_hd;
            hd_etat = 2;
        }
        tracer_liste(cam, true);
    }

    static void reflet_ciel_maj(v3 sd)
    {
        if (!sonde)
        {
            var go = new GameObject("Reflet du ciel");
            go.transform.SetParent(racine_u);
            sonde = go.AddComponent<ReflectionProbe>();
            sonde.mode = ReflectionProbeMode.Realtime;
            sonde.refreshMode = ReflectionProbeRefreshMode.ViaScripting;
            sonde.timeSlicingMode = ReflectionProbeTimeSlicingMode.NoTimeSlicing;
            // A culling mask of 0 renders no objects, only the skybox clear.
            sonde.cullingMask = 0;                              // n'a rien à capter : seul le ciel
            sonde.clearFlags = ReflectionProbeClearFlags.Skybox;
            sonde.size = new Vector3(20000f, 20000f, 20000f);
            sonde.resolution = 128;
            sonde.hdr = true;
            sonde.boxProjection = false;                        // le reflet d'optique est à l'infini
            sonde.importance = 0;
            sonde.intensity = 0.55f;
        }
        // The probe follows the camera so its infinite-distance sky lines up with the view.
        sonde.transform.position = cam.transform.position;
        // On ne redessine le reflet qu'au changement de la direction du soleil
        // (plus de 0,5°), et au plus toutes les 4 s.
        Vector3 v = M(sd);
        // Because sonde_t starts at -1, the first render waits until unscaledTime passes 3 s.
        // After that, a new render needs both 4 s elapsed and a sun turn above 0.5°.
        if (Time.unscaledTime - sonde_t > 4f
            && (Vector3.Angle(v, sonde_soleil) > 0.5f || sonde_t < 0f))
        {
            sonde_soleil = v;
            sonde_t = Time.unscaledTime;
            sonde.RenderProbe();
        }
    }

    // --- Rendu HD : une image en 1920×1080, écrite en PNG dans le fichier demandé ---

    public static void rendu_capture_hd(string fichier) { hd_fichier = fichier; hd_etat = 1; }

    static void capture_hd_lire()
    {
        // Reset to 0 before reading, so a failed write does not trigger another read on the next
        // call.
        if (hd_etat != 2) return;
        hd_etat = 0;
        RenderTexture prec = RenderTexture.active;
        RenderTexture.active = rt_hd;
        var img = new Texture2D(rt_hd.width, rt_hd.height, TextureFormat.RGB24, false);
        img.ReadPixels(new Rect(0, 0, rt_hd.width, rt_hd.height), 0, 0);
        img.Apply();
        // Restore the previously active target; ReadPixels reads from whatever is active.
        RenderTexture.active = prec;
        cam.targetTexture = null;
        // A write failure is only logged. The texture is destroyed either way.
        try { File.WriteAllBytes(hd_fichier, img.EncodeToPNG()); }
        catch (Exception ex) { Debug.LogWarning("capture : " + ex.Message); }
        UnityEngine.Object.Destroy(img);
    }

    // La matrice vue × projection de la caméra courante.
    public static Matrix4x4 rendu_vue_proj() { return cam.projectionMatrix * cam.worldToCameraMatrix; }
    public static v3 projeter_ecran(v3 p, out bool devant)
    {
        Vector3 s = cam.WorldToScreenPoint(M(p));
        devant = s.z > 0f;
        // Screen y is flipped to top-left origin. z > 0 means the point is in front of the camera.
        return new v3(s.x, Screen.height - s.y, s.z);
    }

    // Le rayon (dans l'espace de la scène) passant par un point d'écran — origine et
    // sens.
    public static v3 rayon_ecran(float x, float y, out v3 origine)
    {
        // Inverse of the flip in projeter_ecran, converting top-left y back to Unity screen y.
        Ray r = cam.ScreenPointToRay(new Vector3(x, Screen.height - y, 0f));
        origine = Mr(r.origin);
        return norm3(Mr(r.direction));
    }

    // ===================================================================
    //  INTERFACE 2D (rectangles, cadres, texte, carte, portrait)
    // ===================================================================
    // Pixels d'écran, origine en haut à gauche, y vers le bas. Chaque appel ajoute ses
    // quadrilatères (HG, HD, BD, BG) à la liste de l'image : l'ordre d'appel fait l'empilement.
    // rendu_fin_ui fige la liste, ui_tracer_ecran (Jeu.OnGUI) la trace en mode immédiat.

    const int UI_UNI = 0, UI_GLYPHE = 1, UI_CARTE = 2, UI_PORTRAIT = 3;    // SommetUI.mode
    static Tab<SommetUI> ui_liste = new Tab<SommetUI>();   // l'image en cours
    static Tab<SommetUI> ui_figee = new Tab<SommetUI>();   // la dernière image finie
    static Dictionary<int, int> ui_glyphes;                // (police, code) → indice dans GLYPHES
    static Material ui_mat;
    static Texture2D tex_blanc, tex_atlas, tex_carte;

    static void ui_sommet(float x, float y, float u, float v, Color c, int mode)
    {
        ui_liste.Ajout(new SommetUI { x = x, y = y, u = u, v = v, c = c, mode = mode });
    }
    // Quadrilatère droit : (u0, v0) en haut à gauche, (u1, v1) en bas à droite.
    static void ui_quad(float x, float y, float l, float h, float u0, float v0, float u1, float v1, Color c, int mode)
    {
        ui_sommet(x, y, u0, v0, c, mode); ui_sommet(x + l, y, u1, v0, c, mode);
        ui_sommet(x + l, y + h, u1, v1, c, mode); ui_sommet(x, y + h, u0, v1, c, mode);
    }

    public static void ui_rect(float x, float y, float l, float h, Coul4 c)
    {
        // Zero-size or fully transparent rectangles add no vertices at all.
        if (l <= 0f || h <= 0f || c.a <= 0f) return;
        // All four UVs sit at the texel centre of the 1×1 white texture, so colour alone decides
        // the pixel.
        ui_quad(x, y, l, h, 0.5f, 0.5f, 0.5f, 0.5f, c, UI_UNI);
    }

    // Fond, puis bord d'épaisseur e tout autour (le fond ne passe pas sous le bord).
    public static void ui_cadre(float x, float y, float l, float h, Coul4 fond, Coul4 bord, float epaisseur)
    {
        // Clamp the border to half the smaller side so opposite borders never cross. For l = 10, h
        // = 4, e = 5, e becomes 2, and the 6 × 0 fill is then dropped by ui_rect.
        float e = minf(epaisseur, minf(l, h) * 0.5f);
        ui_rect(x + e, y + e, l - 2 * e, h - 2 * e, fond);
        ui_rect(x, y, l, e, bord); ui_rect(x, y + h - e, l, e, bord);
        ui_rect(x, y + e, e, h - 2 * e, bord); ui_rect(x + l - e, y + e, e, h - 2 * e, bord);
    }

    // Le glyphe d'un caractère ; '?' pour un caractère absent, -1 pour un caractère de contrôle.
    static int glyphe(int police, int code)
    {
        if (ui_glyphes == null)
        {
            ui_glyphes = new Dictionary<int, int>();
            // Key = police in the bits above 21, code in the low 21 bits, so codes up to 0x1FFFFF
            // stay distinct per font.
            for (int i = 0; i < GLYPHES.Length; i++) ui_glyphes[GLYPHES[i].police << 21 | GLYPHES[i].code] = i;
        }
        police = police == 1 ? 1 : 0;
        if (ui_glyphes.TryGetValue(police << 21 | code, out int g)) return g;
        // Any police other than 1 falls back to font 0. A missing printable code falls back to
        // '?', which must exist in that font or the lookup throws.
        return code < 32 ? -1 : ui_glyphes[police << 21 | '?'];
    }

    // Une ligne s[debut, fin) au stylo (x, y haut de ligne) ; trace si `tracer`. Renvoie sa largeur.
    static float ui_ligne(float x, float y, string s, int debut, int fin, float taille, Color c, int police, bool tracer)
    {
        // a turns atlas pixels into UV. v is taken as 1 − y·a because texture v grows upward while
        // atlas y grows downward.
        float k = taille / TAILLE_POLICE, px = x, a = 1f / ATLAS;
        for (int i = debut; i < fin; i++)
        {
            int n = glyphe(police, s[i]);
            if (n < 0) continue;
            Glyphe g = GLYPHES[n];
            // Glyphs of zero width (such as a space) draw nothing but still advance the pen.
            if (tracer && g.w > 0)
                ui_quad(px + g.xoff * k, y + g.yoff * k, g.w * k, g.h * k,
                        g.x * a, 1f - g.y * a, (g.x + g.w) * a, 1f - (g.y + g.h) * a, c, UI_GLYPHE);
            px += g.avance * k;
        }
        return px - x;
    }

    public static float ui_texte(float x, float y, string s, float taille, Coul4 c, int police = 0)
    {
        return string.IsNullOrEmpty(s) ? 0f : ui_ligne(x, y, s, 0, s.Length, taille, c, police, true);
    }
    public static void ui_texte_centre(float cx, float y, string s, float taille, Coul4 c, int police = 0)
    {
        ui_texte(cx - ui_mesure(s, taille, police) * 0.5f, y, s, taille, c, police);
    }
    public static float ui_mesure(string s, float taille, int police = 0)
    {
        return string.IsNullOrEmpty(s) ? 0f : ui_ligne(0f, 0f, s, 0, s.Length, taille, Color.white, police, false);
    }

    // Mise en page commune au tracé et à la mesure : coupe aux espaces pour tenir dans l,
    // respecte les '\n', une ligne tous les taille × interligne. Renvoie la hauteur.
    static float ui_mise_en_page(float x, float y, float l, string s, float taille, Color c, int police, float interligne, bool tracer)
    {
        if (string.IsNullOrEmpty(s)) return 0f;
        float pas = taille * interligne;
        int lignes = 0, n = s.Length;
        // The `<=` lets a final paragraph after the last '\n' (even empty) count. "ab\n" gives two
        // lines, and "a\n\nb" gives three.
        for (int i = 0; i <= n; )
        {
            int fin_par = s.IndexOf('\n', i);
            if (fin_par < 0) fin_par = n;
            int deb = i;
            // The do-while gives every paragraph at least one line, so blank lines between '\n's
            // still take vertical space.
            do
            {
                int fin = deb;                  // les mots s'ajoutent tant que la ligne tient
                for (int j = deb; j < fin_par; )
                {
                    int m = j; while (m < fin_par && s[m] == ' ') m++;
                    int e = m; while (e < fin_par && s[e] != ' ') e++;
                    // The test is skipped while the line holds no word yet, so the first word
                    // always goes in even if it is wider than l. Without that a long word would
                    // never advance deb and the loop would not end.
                    if (fin > deb && ui_ligne(0f, 0f, s, deb, e, taille, c, police, false) > l) break;
                    fin = j = e;
                }
                if (tracer) ui_ligne(x, y + lignes * pas, s, deb, fin, taille, c, police, true);
                lignes++;
                // Spaces at a break are dropped so the next line does not start with them.
                deb = fin; while (deb < fin_par && s[deb] == ' ') deb++;
            } while (deb < fin_par);
            i = fin_par + 1;
        }
        return lignes * pas;
    }
    public static float ui_paragraphe(float x, float y, float l, string s, float taille, Coul4 c, int police, float interligne)
    {
        return ui_mise_en_page(x, y, l, s, taille, c, police, interligne, true);
    }
    public static float ui_mesure_paragraphe(float l, string s, float taille, int police, float interligne)
    {
        return ui_mise_en_page(0f, 0f, l, s, taille, Color.white, police, interligne, false);
    }

    // La carte du monde ; coins = UV des quatre coins HG, HD, BD, BG.
    public static void ui_carte(float x, float y, float l, float h, float[] coins)
    {
        Color c = Color.white;
        ui_sommet(x, y, coins[0], coins[1], c, UI_CARTE); ui_sommet(x + l, y, coins[2], coins[3], c, UI_CARTE);
        ui_sommet(x + l, y + h, coins[4], coins[5], c, UI_CARTE); ui_sommet(x, y + h, coins[6], coins[7], c, UI_CARTE);
    }

    // Le portrait rendu plus tôt dans l'image (rendu_portrait).
    public static void ui_portrait(float x, float y, float l, float h)
    {
        if (!rt_portrait) return;
        // v runs 1 → 0 top to bottom, matching a render texture's bottom-left origin.
        ui_quad(x, y, l, h, 0f, 1f, 1f, 0f, Color.white, UI_PORTRAIT);
    }

    // L'image de la carte (C_monde.construire_carte) : RGBA32, cote × cote, le pixel (i, j)
    // à l'indice (j × cote + i) × 4, en u = (i + 0,5) / cote, v = (j + 0,5) / cote.
    public static void rendu_carte(byte[] rgba, int cote)
    {
        if (rgba == null || cote <= 0 || rgba.Length < cote * cote * 4) return;
        // The texture is recreated only when the side changes; otherwise pixels are overwritten in
        // place.
        if (!tex_carte || tex_carte.width != cote)
        {
            if (tex_carte) UnityEngine.Object.Destroy(tex_carte);
            tex_carte = new Texture2D(cote, cote, TextureFormat.RGBA32, false)
                { wrapMode = TextureWrapMode.Clamp, filterMode = FilterMode.Bilinear };
        }
        tex_carte.SetPixelData(rgba, 0);
        tex_carte.Apply();
    }

    // Fin de l'interface de l'image : la liste construite devient celle à tracer.
    public static void rendu_fin_ui()
    {
        // Swapping the lists reuses both buffers each frame instead of allocating. Vider clears
        // what was the previous frozen image.
        var t = ui_figee; ui_figee = ui_liste; ui_liste = t;
        ui_liste.Vider();
    }

    // Trace la liste figée à l'écran (GL en pixels, y retourné), un lot par texture.
    public static void ui_tracer_ecran()
    {
        if (ui_figee.n == 0) return;
        if (!ui_mat)
        {
            ui_mat = new Material(Shader.Find("UI/Default"));
            tex_blanc = new Texture2D(1, 1, TextureFormat.RGBA32, false);
            tex_blanc.SetPixel(0, 0, Color.white); tex_blanc.Apply();
            // L'atlas des polices : ses pixels sont de l'art à venir ; en attendant, blanc.
            tex_atlas = new Texture2D(ATLAS, ATLAS, TextureFormat.RGBA32, false) { wrapMode = TextureWrapMode.Clamp };
            var px = new Color32[ATLAS * ATLAS];
            Array.Fill(px, new Color32(255, 255, 255, 255));
            tex_atlas.SetPixels32(px); tex_atlas.Apply();
        }
        // The array order must match UI_UNI, UI_GLYPHE, UI_CARTE, UI_PORTRAIT, since the mode
        // indexes it. Missing textures fall back to white.
        Texture[] tex = { tex_blanc, tex_atlas, tex_carte ? tex_carte : tex_blanc, rt_portrait ? rt_portrait : tex_blanc };
        float H = Screen.height;
        GL.PushMatrix();
        GL.LoadPixelMatrix();
        int mode = -1;
        // Vertices are read four at a time; an incomplete trailing group is ignored.
        for (int i = 0; i + 3 < ui_figee.n; i += 4)
        {
            int m = (int)ui_figee.d[i].mode;
            // A new pass starts only when the mode changes, so interleaving modes in call order
            // costs one GL batch per switch.
            if (m != mode)
            {
                if (mode >= 0) GL.End();
                mode = m;
                ui_mat.mainTexture = tex[m];
                ui_mat.SetPass(0);
                GL.Begin(GL.QUADS);
            }
            for (int k = i; k < i + 4; k++)
            {
                SommetUI s = ui_figee.d[k];
                // LoadPixelMatrix has y up from the bottom, so y is flipped back from the top-left
                // convention.
                GL.Color(s.c); GL.TexCoord2(s.u, s.v); GL.Vertex3(s.x, H - s.y, 0f);
            }
        }
        if (mode >= 0) GL.End();
        GL.PopMatrix();
    }

    // ===================================================================
    //  SDF — opérateurs géométriques (construction des formes)
    // ===================================================================
    // La forme est un champ de distance (<0 dedans, >0 dehors), que l'on maille
    // ensuite par Surface Nets.

    // ---------- opérateurs booléens ----------

    // Union lisse (k = rayon de raccord, comme smin polynomial).
    public static float sd_smin(float a, float b, float k) {
        // k must be > 0. When |a − b| ≥ k, h hits 0 or 1 and the result is exactly min(a, b).
        float h = clampf(0.5f + 0.5f * (b - a) / k, 0.0f, 1.0f);
        return b * (1.0f - h) + a * h - k * h * (1.0f - h);
    }

    // Cône élémentaire à deux rayons (formule sdCone).
    public static float sd_cone(v3 p, v3 a, v3 b, float r1, float r2) {
        float bax = b.x - a.x, bay = b.y - a.y, baz = b.z - a.z;
        float baba = bax * bax + bay * bay + baz * baz;
        float ra = r1 - r2;
        float rr = baba - ra * ra;
        float iba = 1.0f / baba;
        float pax = p.x - a.x, pay = p.y - a.y, paz = p.z - a.z;
        float paba = pax * bax + pay * bay + paz * baz;
        float cax = paba - baba;
        float qax = pax * baba - bax * paba, qay = pay * baba - bay * paba, qaz = paz * baba - baz * paba;
        float paq2 = qax * qax + qay * qay + qaz * qaz;
        float paba2 = paba * paba * baba;
        float cax2 = cax * cax * baba;
        float s = Math.Sign(ra) * ra * ra * paq2;
        // a and b must differ, since baba = 0 makes iba infinite.
        if (Math.Sign(cax) * rr * cax2 > s) return Mathf.Sqrt(paq2 + cax2) * iba - r2;
        if (Math.Sign(paba) * rr * paba2 < s) return Mathf.Sqrt(paq2 + paba2) * iba - r1;
        return (Mathf.Sqrt(paq2 * rr * iba) + paba * ra) * iba - r1;
    }

    // ---------- primitives ----------

    // Ellipsoïde (distance ≈, méthode de l'iso-surface).
    public static float sd_ellipsoide(v3 p, v3 c, v3 r) {
        float dx = (p.x - c.x) / r.x, dy = (p.y - c.y) / r.y, dz = (p.z - c.z) / r.z;
        float k0 = Mathf.Sqrt(dx * dx + dy * dy + dz * dz);
        float k1 = Mathf.Sqrt(dx * dx / (r.x * r.x) + dy * dy / (r.y * r.y) + dz * dz / (r.z * r.z));
        // r components must be non-zero. The 1e-9 only covers p at the centre, where k1 = 0.
        return k0 * (k0 - 1.0f) / (k1 + 1e-9f);
    }

    // Boîte arrondie élémentaire.
    public static float sd_boite(v3 p, v3 c, v3 demi, float r) {
        // The rounding radius is taken out of the half-extents, so the outer size stays demi.
        float qx = Mathf.Abs(p.x - c.x) - (demi.x - r);
        float qy = Mathf.Abs(p.y - c.y) - (demi.y - r);
        float qz = Mathf.Abs(p.z - c.z) - (demi.z - r);
        float ox = Mathf.Max(qx, 0.0f), oy = Mathf.Max(qy, 0.0f), oz = Mathf.Max(qz, 0.0f);
        return Mathf.Sqrt(ox * ox + oy * oy + oz * oz)
            + Mathf.Min(Mathf.Max(qx, Mathf.Max(qy, qz)), 0.0f) - r;
    }

    // Tige a→b de section elliptique (rx × rz), par mise à l'échelle en z.
    public static float sd_tige(v3 p, v3 a, v3 b, float rx, float rz) {
        // Scaling z by rx/rz makes the section a circle of radius rx; dividing by s brings
        // distances back roughly to metres. For rx = 0.028 and rz = 0.018, s ≈ 1.56.
        float s = rx / rz;
        return sd_cone(V3(p.x, p.y, p.z * s), V3(a.x, a.y, a.z * s), V3(b.x, b.y, b.z * s), rx, rx) / s;
    }

    // Rotation d'un vecteur autour d'un axe unitaire (Rodrigues).
    public static v3 sd_tourner(v3 v, v3 axe, float ang) {
        axe = norm3(axe);
        float c = Mathf.Cos(ang), s = Mathf.Sin(ang);
        return add3(add3(mul3(v, c), mul3(cross3(axe, v), s)),
            mul3(axe, dot3(axe, v) * (1.0f - c)));
    }

    // ---------- maillage : Surface Nets ----------

    // Maille f (signe > 0 = dehors) sur une grille de pas h autour de [mini, maxi].
    public static Construction sd_mailler(Func<v3, float> f, v3 mini, v3 maxi, float h) {
        // The +1 includes both ends. An extent of 0.15 at h = 0.0025 gives 61 samples.
        int nx = (int)Mathf.Ceil((maxi.x - mini.x) / h) + 1;
        int ny = (int)Mathf.Ceil((maxi.y - mini.y) / h) + 1;
        int nz = (int)Mathf.Ceil((maxi.z - mini.z) / h) + 1;
        int I(int i, int j, int k) { return (i * ny + j) * nz + k; }
        var valeurs = new float[nx * ny * nz];
        for (int i = 0; i < nx; i++)
            for (int j = 0; j < ny; j++)
                for (int k = 0; k < nz; k++)
                    valeurs[I(i, j, k)] = f(V3(mini.x + i * h, mini.y + j * h, mini.z + k * h));
        int cx = nx - 1, cy = ny - 1, cz = nz - 1;
        int C(int i, int j, int k) { return (i * cy + j) * cz + k; }
        var sommet = new int[cx * cy * cz];
        Array.Fill(sommet, -1);
        var c = new Construction();
        float et = h * 0.5f; // pas d'échantillonnage de la normale : une moitié de pas
        for (int i = 0; i < cx; i++)
            for (int j = 0; j < cy; j++)
                for (int k = 0; k < cz; k++)
                {
                    float moyx = 0, moyy = 0, moyz = 0; int crois = 0;
                    for (int num = 0; num < 8; num++)
                    {
                        int db = num & 1, dh = (num >> 1) & 1, dr = (num >> 2) & 1;
                        float v1 = valeurs[I(i + db, j + dh, k + dr)];
                        for (int axe = 0; axe < 3; axe++)
                        {
                            int b2 = db, h2 = dh, r2 = dr;
                            // Each of the cube's 12 edges is visited once, from its lower corner
                            // along one axis.
                            if (axe == 0) { if (db == 1) continue; b2 = 1; }
                            else if (axe == 1) { if (dh == 1) continue; h2 = 1; }
                            else { if (dr == 1) continue; r2 = 1; }
                            float v2 = valeurs[I(i + b2, j + h2, k + r2)];
                            if ((v1 < 0.0f) != (v2 < 0.0f))
                            {
                                // This is the linear zero crossing. For v1 = −0.1 and v2 = 0.3, u
                                // = 0.25.
                                float u = v1 / (v1 - v2); // u ∈ [0, 1[ sur l'arête, selon le signe
                                moyx += db + (b2 - db) * u;
                                moyy += dh + (h2 - dh) * u;
                                moyz += dr + (r2 - dr) * u;
                                crois++;
                            }
                        }
                    }
                    if (crois == 0) continue; // cellule entièrement vide ou pleine : pas de sommet
                    // The vertex is the mean of the edge crossings, in cell units, then scaled by
                    // h from mini.
                    v3 pt = V3(mini.x + (i + moyx / crois) * h, mini.y + (j + moyy / crois) * h, mini.z + (k + moyz / crois) * h);
                    // Central differences cost six extra f evaluations per surface vertex.
                    v3 nrm = V3(f(V3(pt.x + et, pt.y, pt.z)) - f(V3(pt.x - et, pt.y, pt.z)),
                                f(V3(pt.x, pt.y + et, pt.z)) - f(V3(pt.x, pt.y - et, pt.z)),
                                f(V3(pt.x, pt.y, pt.z + et)) - f(V3(pt.x, pt.y, pt.z - et)));
                    sommet[C(i, j, k)] = (int)c_sommet(c, pt, norm3(nrm), RVB(1f, 1f, 1f));
                }
        for (int i = 0; i < nx; i++)
            for (int j = 0; j < ny; j++)
                for (int k = 0; k < nz; k++)
                {
                    float v1 = valeurs[I(i, j, k)];
                    for (int axe = 0; axe < 3; axe++)
                    {
                        int bi = i + (axe == 0 ? 1 : 0), bj = j + (axe == 1 ? 1 : 0), bk = k + (axe == 2 ? 1 : 0);
                        if (bi >= nx || bj >= ny || bk >= nz) continue;
                        float v2 = valeurs[I(bi, bj, bk)];
                        if ((v1 < 0.0f) == (v2 < 0.0f)) continue;
                        // ex and ey are the two other axes; the four cells sharing this edge are
                        // offset by 0 or −1 along them.
                        int ex = (axe + 1) % 3, ey = (axe + 2) % 3;
                        var quad = new int[4];
                        bool ok = true;
                        for (int s = 0; s < 4; s++)
                        {
                            int dex = (s == 1 || s == 2) ? -1 : 0, dey = s >= 2 ? -1 : 0;
                            int i2 = i, j2 = j, k2 = k;
                            if (ex == 0) i2 += dex; else if (ex == 1) j2 += dex; else k2 += dex;
                            if (ey == 0) i2 += dey; else if (ey == 1) j2 += dey; else k2 += dey;
                            // Edges on the grid boundary lack a full ring of cells and get no
                            // face.
                            if (i2 < 0 || j2 < 0 || k2 < 0 || i2 >= cx || j2 >= cy || k2 >= cz) { ok = false; break; }
                            quad[s] = sommet[C(i2, j2, k2)];
                            if (quad[s] < 0) { ok = false; break; }
                        }
                        if (!ok) continue;
                        // Both triangles use the same quad order whichever side of the edge is
                        // inside.
                        c_tri(c, (uint)quad[0], (uint)quad[1], (uint)quad[2]);
                        c_tri(c, (uint)quad[0], (uint)quad[2], (uint)quad[3]);
                    }
                }
        c_corriger(c);
        return c;
    }

    // ---------- construction : la main ----------
    // Le champ est évalué en mètres ; cote donne le côté (miroir en x), echelle la taille.

    struct SdSeg { public v3 a, b; public float r1, r2, k; }

    static SdSeg[] sd_main_segments(float serre)
    {
        var segs = new List<SdSeg>();
        // m reaches 1 once serre reaches 0.5.
        float m = minf(1f, serre / 0.5f);
        // les doigts passent de leur arcure légère vers la pliure de la prise
        float h = lisser(0.55f, 0.92f, serre);
        // Each fold blends the light arch into the grip fold. At serre = 1, h = 1, giving 1.45,
        // 1.6 and 0.95 rad.
        float[] plis = { 0.2f * m * (1f - h) + 1.45f * h,
                         0.3f * m * (1f - h) + 1.6f * h,
                         0.14f * m * (1f - h) + 0.95f * h };
        for (int d = 0; d < 4; d++)
        {
            v3 p = V3(SD_DOIGTS[d, 0], -0.052f - SD_DOIGTS[d, 1] + 0.004f, 0);
            // pli de profil, effacé à mesure que la main se serre
            float dir0 = SD_DOIGTS[d, 9] * (1f - h);
            v3 sens = V3(Mathf.Sin(dir0), -Mathf.Cos(dir0), 0);
            for (int s = 0; s < 3; s++)
            {
                // Each successive finger folds 8% more than the one before.
                sens = sd_tourner(sens, V3(-1, 0, 0), plis[s] * (1f + 0.08f * d));
                v3 fin = add3(p, mul3(sens, SD_DOIGTS[d, 6 + s]));
                segs.Add(new SdSeg { a = p, b = fin, r1 = SD_DOIGTS[d, 2 + s], r2 = SD_DOIGTS[d, 3 + s], k = s == 0 ? 0.006f : 0.0025f });
                p = fin;
            }
        }
        // pouce : déplié, il s'écarte de l'index ; serré, il rejoint une pose fixe
        v3 pouce_base = V3(-0.028f, -0.028f, 0.006f);
        var qa = new v3[4];
        qa[0] = pouce_base;
        {
            v3 sens = norm3(V3(-0.42f, -0.8f, 0.42f));
            float[] plis_p = { 0f, 0.18f, 0.15f };
            float[] mms = { 0.038f, 0.032f, 0.026f };
            for (int s = 0; s < 3; s++)
            {
                sens = sd_tourner(sens, V3(0.35f, 0.2f, 0.9f), plis_p[s]);
                qa[s + 1] = add3(qa[s], mul3(sens, mms[s]));
            }
        }
        var pouce1 = new v3[] { pouce_base, V3(-0.02f, -0.064f, 0.021f), V3(-0.002f, -0.087f, 0.033f), V3(0.02f, -0.093f, 0.035f) };
        float[,] rayons = { { 0.0135f, 0.0115f }, { 0.0115f, 0.0102f }, { 0.0102f, 0.0092f } };
        // h blends each thumb joint from the open pose qa to the fixed closed pose pouce1.
        for (int s = 0; s < 3; s++) segs.Add(new SdSeg { a = lerp3(qa[s], pouce1[s], h), b = lerp3(qa[s + 1], pouce1[s + 1], h), r1 = rayons[s, 0], r2 = rayons[s, 1], k = s == 0 ? 0.012f : 0.003f });
        return segs.ToArray();
    }

    static float sd_main(v3 P, SdSeg[] segs)
    {
        float d = sd_boite(P, V3(0, -0.058f, 0), V3(0.040f, 0.040f, 0.0118f), 0.0112f);
        d = sd_smin(d, sd_ellipsoide(P, V3(0.002f, -0.060f, -0.004f), V3(0.036f, 0.042f, 0.010f)), 0.012f);
        d = sd_smin(d, sd_ellipsoide(P, V3(-0.021f, -0.040f, 0.008f), V3(0.018f, 0.028f, 0.012f)), 0.010f);
        d = sd_smin(d, sd_ellipsoide(P, V3(0.026f, -0.055f, 0.005f), V3(0.011f, 0.032f, 0.009f)), 0.008f);
        d = sd_smin(d, sd_tige(P, V3(0, 0.040f, 0), V3(0, -0.010f, 0), 0.028f, 0.018f), 0.014f);
        for (int k = 0; k < segs.Length; k++)
        {
            var s = segs[k];
            float marge = 0.03f;
            // Segments more than 3 cm away from P on any axis are skipped; the field there ignores
            // them.
            if (P.x < Mathf.Min(s.a.x, s.b.x) - marge || P.x > Mathf.Max(s.a.x, s.b.x) + marge
                || P.y < Mathf.Min(s.a.y, s.b.y) - marge || P.y > Mathf.Max(s.a.y, s.b.y) + marge
                || P.z < Mathf.Min(s.a.z, s.b.z) - marge || P.z > Mathf.Max(s.a.z, s.b.z) + marge) continue;
            d = sd_smin(d, sd_cone(P, s.a, s.b, s.r1, s.r2), s.k);
        }
        return d;
    }

    public static Construction sd_construire_main(float cote, float serre, float echelle)
    {
        SdSeg[] segs = sd_main_segments(clampf(serre, 0f, 1f));
        float S = echelle;
        // Bounds grow with S while the step stays 0.0025, so the sample count grows as S³.
        v3 pmin = V3(-0.075f * S, -0.205f * S, -0.050f * S), pmax = V3(0.075f * S, 0.016f * S, 0.090f * S);
        // x is negated by cote to mirror. Dividing the point by S and multiplying the distance by
        // S keeps it in metres; S = 2 doubles both.
        return sd_mailler(p => sd_main(V3(-cote * p.x / S, p.y / S, p.z / S), segs) * S,
            pmin, pmax, 0.0025f);
    }


    // ---------- la tête : opérateurs et repères ----------
    // L'axe est en mètres monde, la face vers +z.

    static float tsd_smin(float a, float b, float k) {
        // This is a cubic smooth min with width 1.5k. When a = b it subtracts k·1.5/6; k = 0.01
        // gives 0.0025.
        k *= 1.5f;
        float hh = maxf(k - absf(a - b), 0f) / k;
        return minf(a, b) - hh * hh * hh * k * (1f / 6f);
    }
    /// <summary>
    /// Smooth max through negation, with the same width.
    /// </summary>
    static float tsd_smax(float a, float b, float k) { return -tsd_smin(-a, -b, k); }
    static float tsd_ell(v3 p, float cx, float cy, float cz, float rx, float ry, float rz) {
        float dx = (p.x - cx) / rx, dy = (p.y - cy) / ry, dz = (p.z - cz) / rz;
        float k0 = Mathf.Sqrt(dx * dx + dy * dy + dz * dz);
        float k1 = Mathf.Sqrt(dx * dx / (rx * rx) + dy * dy / (ry * ry) + dz * dz / (rz * rz));
        return k0 * (k0 - 1f) / (k1 + 1e-9f);
    }
    static float tsd_boule(v3 p, float cx, float cy, float cz, float r) {
        float dx = p.x - cx, dy = p.y - cy, dz = p.z - cz;
        return Mathf.Sqrt(dx * dx + dy * dy + dz * dz) - r;
    }
    static float tsd_cone(v3 p, float ax, float ay, float az, float bx, float by, float bz, float r1, float r2) {
        float bax = bx - ax, bay = by - ay, baz = bz - az;
        float baba = bax * bax + bay * bay + baz * baz;
        float ra = r1 - r2, rr = baba - ra * ra, iba = 1f / baba;
        float pax = p.x - ax, pay = p.y - ay, paz = p.z - az;
        float paba = pax * bax + pay * bay + paz * baz;
        float cax = paba - baba;
        float qax = pax * baba - bax * paba, qay = pay * baba - bay * paba, qaz = paz * baba - baz * paba;
        float paq2 = qax * qax + qay * qay + qaz * qaz;
        float paba2 = paba * paba * baba, cax2 = cax * cax * baba;
        float sg = signf(ra) * ra * ra * paq2;
        if (ra == 0f) sg = 0f; // rayon constant : pas de terme de pente
        if (signf(cax) * rr * cax2 > sg) return Mathf.Sqrt(paq2 + cax2) * iba - r2;
        if (signf(paba) * rr * paba2 < sg) return Mathf.Sqrt(paq2 + paba2) * iba - r1;
        return (Mathf.Sqrt(paq2 * rr * iba) + paba * ra) * iba - r1;
    }

    public static v3 tete_oeil_centre(float s) {
        // g applies only to the part of the shape that is not forme_femme.
        float f = forme_femme, g = forme_marque * (1f - f);
        return V3(s * (0.02626f - 0.00105f * f), 0.00985f - 0.000375f * f, 0.06432f - 0.00325f * g - 0.00210f * f);
    }
    static float tete_r_oeil() { return 0.0125f * (1.02f + 0.04f * forme_femme); }
}
