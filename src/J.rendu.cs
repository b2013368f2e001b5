// J.rendu.cs — la frontière du rendu : les sommets de la simulation, des maillages
// Unity, les matériaux du shader Broceliande/Objet et la caméra.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public static partial class J {
    // ---- État du rendu ---------------------------------------------------
    static Tab<Maillage> collecte;
    /// <summary>
    /// When true, envoyer still uploads meshes but stops appending them to the active collection;
    /// collecte_suspendre sets it and returns the previous value so a caller can restore it
    /// afterwards.
    /// </summary>
    static bool collecte_arret;
    /// <summary>
    /// Scratch buffers for maillage_maj_sommets. They only ever grow, to the largest vertex count
    /// seen so far, so per-frame vertex updates do not allocate again once they are large enough.
    /// </summary>
    static Vector3[] tmp_p = new Vector3[0], tmp_n = new Vector3[0];
    static Shader sh_objet, sh_transp, sh_eau;
    static Texture2D tex_vegetaux;
    /// <summary>
    /// Frame counter advanced by rendu_debut_image. materiel compares it with each material's
    /// image_sync, so shader properties are pushed to a given material at most once per frame.
    /// </summary>
    static int image_rendu;
    /// <summary>
    /// Draw lists for the current frame, filled by dessiner, dessiner_perso and dessiner_groupe.
    /// tracer_liste consumes and empties them, and rendu_debut_image empties them again at the
    /// start of each frame.
    /// </summary>
    static readonly Tab<Objet> objets = new Tab<Objet>();
    static readonly Tab<Groupe> groupes = new Tab<Groupe>();
    /// <summary>
    /// Six frustum planes. tracer_liste overwrites them when culling is on, and sphere_visible
    /// reads them.
    /// </summary>
    static readonly Plane[] plans_vue = new Plane[6];
    static MaterialPropertyBlock mpb, mpb_inst;
    /// <summary>
    /// Batch buffers for tracer_liste, sized to the 1023-instance batch it uses. Instances from
    /// several grid cells are packed here before each RenderMeshInstanced call.
    /// </summary>
    static readonly Matrix4x4[] lot_m = new Matrix4x4[1023];
    static readonly Vector4[] lot_c = new Vector4[1023];
    static RenderTexture rt_portrait;
    static Camera cam_portrait;
    /// <summary>
    /// Frame of the last portrait render. rendu_debut_image disables the portrait camera once this
    /// falls more than one frame behind.
    /// </summary>
    static int portrait_image;
    static Transform racine_u;
    static Camera cam;
    static Light soleil;
    static readonly Light[] feux_u = new Light[12];
    static Material mat_ciel;
    static Volume volume;
    static Bloom bloom;
    static Tonemapping tonemap;
    static ColorAdjustments reglage;

    // ---- Construction de maillage --------------------------------------

    // Mode photo d'un matériau. 0 aucune, 1 monde, 2 objet, 3 couches du sol, 4 architecture.
    static int mode_photo(Materiau m) {
        // Returns 0 whenever photos are off globally or for the scene. Ground materials get mode 3
        // only when the layered textures loaded. For example, tex 5 with tex_archi false and
        // repere_objet true gives 2.
        if (!photos_ok || !J.scene.photos) return 0;
        int t = m.tex;
        if (m.sol) return couches_ok ? 3 : 0;
        // Only texture indices 1 through 42 select a photo; 0, negatives and 43 or above fall back
        // to mode 0.
        if (t <= 0 || t >= 43) return 0;
        if (!m.tex_archi) return m.repere_objet ? 2 : 1;
        return 4;
    }

    // Texture automatique d'un matériau peint, d'après sa matière, son état d'usure et son motif.
    static int tex_auto(Materiau m, out float ech, out float teinte, out float relief) {
        // q is the wear state made zero-based, with -1 when qualite is 0 (unset). The defaults ech
        // 4, teinte 0.15 and relief 1 stay for any branch that does not override them.
        int q = m.qualite != 0 ? m.qualite - 1 : -1;
        teinte = 0.15f; relief = 1f; ech = 4f;
        // Skin and hair are tested before the pattern, so they win whatever motif holds.
        if (m.peau)    { ech = 7f; teinte = 0.1f; relief = 0.7f; return 41; }
        if (m.cheveux) { ech = 6f; teinte = 0.1f; relief = 0.9f; return 42; }
        switch (m.motif) {
        case 1:   // l'état d'usure choisit la planche
            ech = 4f; relief = 1.4f;
            if (q < 0) return 27;
            // Traced: qualite 3 gives q = 2 and returns 27; qualite 1 or 2 give 26; qualite 4
            // gives 28; qualite 5 or more gives 29.
            return q <= 1 ? 26 : q == 2 ? 27 : q == 3 ? 28 : 29;
        case 5: ech = 3f; return 29;
        case 2:
            ech = 3f; relief = 1.3f;
            // q 0 returns 30; q 1 or 2 return 31; q 3 returns 32; q 4 or more returns 33. An unset
            // q of -1 also returns 31, because -1 is not above 2.
            if (q == 0) return 30;
            return q > 2 ? (q == 3 ? 32 : 33) : 31;
        case 3: ech = 3f; teinte = 0.05f;
            // Colours whose red and green both clearly exceed blue, with red above 0.4, choose
            // between 39 and 40 by whether green is over 70% of red. For teinte (0.8, 0.6, 0.3):
            // 0.8 > 0.48 and 0.6 > 0.36, then 0.6 > 0.56, so the result is 39.
            if (m.teinte.x > m.teinte.z * 1.6f && m.teinte.y > m.teinte.z * 1.2f && m.teinte.x > 0.4f)
                { ech = 2.5f; teinte = 0.05f; return m.teinte.y > m.teinte.x * 0.7f ? 39 : 40; }
            // Knitted material, or q 1, returns 35 with a scale that grows with wear: 9 for q 4
            // and above, 7.5 for q 3, otherwise 6.
            if (m.mailles || q == 1) { ech = q >= 4 ? 9f : q >= 3 ? 7.5f : 6f; relief = 1.3f; return 35; }
            // Reached only when q is not 1, so q 4 gives 38, q 3 gives 37, q 0 gives 34, and -1, 2
            // or 5 and above give 36.
            ech = 2.5f; return q == 4 ? 38 : q == 3 ? 37 : q == 0 ? 34 : 36;
        case 4:  ech = 2f; teinte = 0.4f; relief = 1.3f; return 25;
        // Any other pattern returns 0, which photo_materiau reads as no automatic texture.
        default: return 0;
        }
    }

    // Réglages de photo du matériau, fournis au shader.
    static void photo_materiau(Materiau m, Material u) {
        // The mode decides how _Tex is packed. x stays zero when neither a photo nor an automatic
        // texture applies.
        int mode = mode_photo(m);
        Vector4 x = Vector4.zero;
        // les matières reconnues sans photo : texture automatique
        if (mode == 0 && photos_ok && J.scene.photos && m.tex == 0 && !m.sol &&
            (m.motif > 0 || m.peau || m.cheveux) && m.vegetal <= 0) {
            // The automatic texture is tried only without a photo mode, with photos on, no
            // explicit texture, not ground, a pattern or skin or hair, and no vegetation.
            int tauto = tex_auto(m, out float a, out float ta, out float ra);
            if (m.personnage && !m.peau) ra *= 1.2f;
            // A non-zero index is sent as object-space mode 2, with _Tex = (index − 1, scale,
            // relief, tint). For example, motif 4 returns 25, which gives (24, 2, 1.3, 0.4).
            // Non-skin character materials get 20% more relief.
            if (tauto != 0) { mode = 2; x = new Vector4(tauto - 1, a, ra, ta); }
        }
        else if (mode == 1 || mode == 2 || mode == 4)
            x = new Vector4(m.tex - 1, m.tex_echelle > 0 ? m.tex_echelle : 0.4f,
                            m.tex_relief  > 0 ? m.tex_relief  : 1f, m.tex_teinte > 0 ? m.tex_teinte : 0.5f);
        else if (mode == 3) x = new Vector4(10, 0, 1, 0);   // les couches du sol
        // All three values are written on every sync, so a material that loses its texture returns
        // to mode 0 and a zero vector.
        u.SetFloat("_TexMode", mode);
        u.SetVector("_Tex", x);
        u.SetFloat("_Mousse", m.mousse);
    }

    // Ajoute un sommet et renvoie son indice.
    public static uint c_sommet(Construction c, v3 p, v3 n, v3 col) {
        // The new vertex index is the list size after the append, returned as uint for use by
        // c_tri.
        c.s.Ajout(new Sommet(p, n, col));
        return (uint)(c.s.n - 1);
    }
    // Ajoute un triangle (indices locaux à la construction). L'ordre est
    // retourné à l'envoi, au changement d'espace.
    public static void c_tri(Construction c, uint a, uint b, uint d) {
        // Indices are kept in the caller's order. maillage_envoyer swaps the last two of each
        // triple when uploading.
        c.i.Ajout(a); c.i.Ajout(b); c.i.Ajout(d);
    }
    /// <summary>
    /// Gives the construction fresh, empty lists. maillage_envoyer calls it after each upload, so a
    /// Construction can be filled again for the next mesh.
    /// </summary>
    public static void c_liberer(Construction c) { c.s = new Tab<Sommet>(); c.i = new Tab<uint>(); }

    /// <summary>
    /// Starting a collection also lifts any suspension. Only one list is collected at a time; a
    /// second call replaces the first until collecte_fin.
    /// </summary>
    public static void collecte_debut(Tab<Maillage> l) { collecte = l; collecte_arret = false; }
    public static void collecte_fin() { collecte = null; }
    // Suspend provisoirement cette collecte ; renvoie l'état précédent.
    public static bool collecte_suspendre(bool oui) { bool prec = collecte_arret; collecte_arret = oui; return prec; }
    /// <summary>
    /// Destroys the Unity mesh of each collected Maillage, then empties the list. Anyone still
    /// holding a Maillage keeps its CPU vertices, but the mesh is gone.
    /// </summary>
    public static void collecte_liberer(Tab<Maillage> l) {
        for (int i = 0; i < l.n; i++) maillage_liberer(l.d[i]);
        l.Vider();
    }

    // Envoi de la construction au GPU ; si une collecte est active, le maillage y est ajouté.
    public static Maillage envoyer(Construction c) {
        // maillage_envoyer resets c, so the same construction cannot be uploaded twice without
        // refilling it.
        Maillage m = maillage_envoyer(c);
        if (collecte != null && !collecte_arret) collecte.Ajout(m);
        return m;
    }

    // Envoi de la construction au GPU. Les sommets du CPU sont conservés pour la
    // sélection au curseur et la physique ; les triangles sont remis à l'endroit.
    public static Maillage maillage_envoyer(Construction c) {
        // Positions and normals are mirrored on x into Unity space, and colours get alpha 1. The
        // unmirrored vertices are kept in cpu for picking and physics.
        int n = c.s.n;
        Vector3[] pos = new Vector3[n], nor = new Vector3[n];
        Color[] col = new Color[n];
        Sommet[] cpu = new Sommet[n];
        for (int k = 0; k < n; k++) {
            Sommet s = c.s.d[k];
            cpu[k] = s;
            pos[k] = new Vector3(-s.pos.x, s.pos.y, s.pos.z);
            nor[k] = new Vector3(-s.nor.x, s.nor.y, s.nor.z);
            col[k] = new Color(s.col.x, s.col.y, s.col.z, 1f);
        }
        // Mirroring reverses the winding, so each game triangle (a, b, d) is stored as (a, d, b)
        // to keep its front face outward. Only complete triples are copied.
        int[] tris = new int[c.i.n];
        for (int k = 0; k + 2 < c.i.n; k += 3) {
            tris[k] = (int)c.i.d[k]; tris[k + 1] = (int)c.i.d[k + 2]; tris[k + 2] = (int)c.i.d[k + 1];
        }

        // Meshes above 65000 vertices switch to 32-bit indices, since 16-bit indices cannot
        // address more than 65536 vertices.
        Mesh m = new Mesh {
            indexFormat = n > 65000 ? IndexFormat.UInt32 : IndexFormat.UInt16,
            vertices = pos, normals = nor, colors = col, triangles = tris
        };
        // The bounds come from the mirrored positions. tracer_liste uses them for culling, and
        // groupe_creer uses them to derive the mesh radius.
        m.RecalculateBounds();
        Maillage r = new Maillage { mesh = m, cpu = cpu, nb_sommets = n, tris = tris };
        c_liberer(c);                   // remet la construction à zéro
        return r;
    }

    // Mêmes sommets et triangles que le modèle, tampons modifiables à chaque image.
    public static Maillage maillage_dynamique(Maillage modele) {
        // Copies the GPU arrays from the model mesh but shares the model's cpu and tris arrays.
        // mo_plier replaces cpu with a clone before deforming it.
        Mesh m = new Mesh { indexFormat = modele.mesh.indexFormat };
        // Marks the buffers for frequent rewrites by maillage_maj_sommets.
        m.MarkDynamic();
        m.vertices = modele.mesh.vertices;
        m.normals = modele.mesh.normals;
        m.colors = modele.mesh.colors;
        m.triangles = modele.tris;
        return new Maillage { mesh = m, cpu = modele.cpu, nb_sommets = modele.nb_sommets,
                              tris = modele.tris };
    }
    /// <summary>
    /// Rewrites only the first n positions and normals, mirrored on x. Colours and triangles are
    /// left unchanged.
    /// </summary>
    public static void maillage_maj_sommets(Maillage m, Sommet[] s, int n) {
        if (tmp_p.Length < n) { tmp_p = new Vector3[n]; tmp_n = new Vector3[n]; }
        for (int k = 0; k < n; k++) {
            tmp_p[k] = new Vector3(-s[k].pos.x, s[k].pos.y, s[k].pos.z);
            tmp_n[k] = new Vector3(-s[k].nor.x, s[k].nor.y, s[k].nor.z);
        }
        m.mesh.SetVertices(tmp_p, 0, n);
        m.mesh.SetNormals(tmp_n, 0, n);
        // Bent vertices can leave the old box, so the bounds are recomputed for culling.
        m.mesh.RecalculateBounds();
    }
    public static void maillage_liberer(Maillage m) {
        // Only the Unity mesh is destroyed. Unity's truth test on m.mesh skips a mesh that was
        // already destroyed.
        if (m != null && m.mesh) UnityEngine.Object.Destroy(m.mesh);
    }

    // ---- Matériau -------------------------------------------------------
    public static Materiau mat_simple(v3 c) {
        // The base for the other constructors: opaque, envelope 0.35, stretch 1. The other
        // builders layer noise, motif or frame settings on top of it.
        return new Materiau { teinte = c, alpha = 1f, enveloppe = 0.35f, bruit_etirement = 1f };
    }
    // Matériau peint : teinte + échelle et force du bruit.
    public static Materiau mat_peint(v3 c, float echelle, float force) {
        Materiau m = mat_simple(c);
        m.bruit_echelle = echelle; m.bruit_force = force; return m;
    }
    // Copie d'un matériau.
    public static Materiau nouveau_mat(Materiau m) { return m.Clone(); }
    // La couleur telle que posée.
    public static Materiau mat_uni(v3 c) { return mat_simple(c); }
    /// <summary>
    /// Like mat_peint, but with repere_objet set, mode_photo gives object-space mode 2 instead of
    /// world mode 1.
    /// </summary>
    public static Materiau mat_tache(v3 c, float echelle, float force, bool objet) {
        Materiau m = mat_peint(c, echelle, force); m.repere_objet = objet; return m;
    }
    // Matériau à motif.
    public static Materiau mat_motif(Materiau m, int motif, float echelle) {
        // Changes and returns the same instance; nothing is copied.
        m.motif = motif; m.motif_echelle = echelle; return m;
    }

    // (r,g,b) sRGB -> linéaire.
    static v3 lin(v3 c) {
        // Uses the 2.2 gamma approximation and clamps negatives to 0. For example, 0.5 becomes
        // about 0.218.
        return new v3(MathF.Pow(MathF.Max(c.x, 0f), 2.2f),
                      MathF.Pow(MathF.Max(c.y, 0f), 2.2f),
                      MathF.Pow(MathF.Max(c.z, 0f), 2.2f));
    }
    /// <summary>
    /// Linear colour with alpha fixed at 1.
    /// </summary>
    static Vector4 V4l(v3 c) { v3 l = lin(c); return new Vector4(l.x, l.y, l.z, 1f); }

    static Material materiel(Materiau m) {
        // Water always counts as transparent, whatever its alpha. A change in transparency
        // recreates the Unity material with the other shader.
        bool trans = m.alpha < 0.999f || m.eau;
        // The Unity material is built lazily and cached on the Materiau in m.u, along with the
        // transparency it was built for.
        if (m.u == null || m.transparent_u != trans) {
            // The water shader is used only if it loaded; otherwise water takes the ordinary
            // transparent path below.
            if (m.eau && sh_eau) {                      // la mer et le lac : miroir du ciel
                m.u = new Material(sh_eau);
                m.transparent_u = true;
                m.u.SetFloat("_Abri", m.abri ? 1f : 0f);
                // Maps alpha 0.6 to 0.95 onto 0 to 1. An alpha of 0.8 gives 0.2 / 0.35 ≈ 0.57.
                m.u.SetFloat("_Trouble", Mathf.Clamp01((m.alpha - 0.6f) / 0.35f));
                v3 le = lin(m.emission);
                m.u.SetVector("_Emission", new Vector4(le.x, le.y, le.z, 0));
                // int.MaxValue makes the per-frame block below skip this material for good, so
                // water properties are set only here, when it is created.
                m.image_sync = int.MaxValue;            // l'eau n'a pas les réglages de surface
                return m.u;
            }
            // Instancing is enabled because groups draw these materials through
            // RenderMeshInstanced.
            m.u = new Material(trans ? sh_transp : sh_objet) { enableInstancing = true };
            m.transparent_u = trans;
            if (tex_vegetaux) m.u.SetTexture("_VegTex", tex_vegetaux);
            // Queue 3000 places transparent materials in the transparent queue, after the opaque
            // ones.
            if (trans) m.u.renderQueue = 3000;
        }
        // Surface properties are pushed again whenever image_sync lags behind image_rendu, so
        // edits to the Materiau fields reach the shader on the next frame.
        if (m.image_sync != image_rendu && m.image_sync != int.MaxValue) {
            m.image_sync = image_rendu;
            int mo = m.motif;
            // An explicit rugosite wins. Otherwise shiny gives 0.3 with motif 3 or 0.45 without;
            // skin 0.55; water 0.05; a character with motif 2 gives 0.6 and with motif 5 gives
            // 0.62; anything else 0.8. The default 0.8 yields _Lisse 0.2, capped at 0.95.
            float r = m.rugosite > 0f ? m.rugosite : m.brillant ? (mo == 3 ? 0.3f : 0.45f)
                                                              : m.peau ? 0.55f
                                                              : m.eau ? 0.05f : m.personnage && mo == 2 ? 0.6f
                                                              : m.personnage && mo == 5 ? 0.62f : 0.8f;
            m.u.SetFloat("_Lisse", m.eau ? 0.92f : Mathf.Clamp(1f - r, 0f, 0.95f));
            m.u.SetFloat("_Metal", (m.brillant && mo == 3) ? 0.75f : 0f);
            m.u.SetFloat("_Alpha", m.alpha);
            m.u.SetFloat("_SansEclairage", m.sans_eclairage ? 1f : 0f);
            m.u.SetFloat("_Vegetal", m.vegetal);
            m.u.SetFloat("_Coupe", 0f);
            m.u.SetFloat("_Vent", m.vent);
            m.u.SetFloat("_Translucide", m.translucide);
            // Double-sided and vegetation materials turn culling off so both faces draw; all
            // others cull back faces.
            m.u.SetFloat("_Cull", (m.double_face || m.vegetal > 0) ? (float)CullMode.Off : (float)CullMode.Back);
            v3 le = lin(m.emission);
            m.u.SetVector("_Emission", new Vector4(le.x, le.y, le.z, 0));
            photo_materiau(m, m.u);
            // peau et matériaux sans occlusion ambiante
            if (m.peau || m.sans_ao) m.u.EnableKeyword("_BROC_SANS_AO");
            else m.u.DisableKeyword("_BROC_SANS_AO");
            m.u.SetFloat("_Peau", m.peau ? 1f : 0f);
            m.u.SetFloat("_Perso", m.personnage ? 1f : 0f);
            // _Matiere is 6 for skin and 7 for hair; otherwise it is the motif if it lies in 0 to
            // 5, else 0.
            m.u.SetFloat("_Matiere", m.peau ? 6 : m.cheveux ? 7 :
                                     (m.motif >= 0 && m.motif < 6) ? m.motif : 0);
            if (m.souple) {
                // Packs (on, souple_haut, length of at least 0.05, 0 for hair or 1 otherwise). The
                // sway and flutter vectors pass through M into Unity space.
                m.u.SetVector("_Souple", new Vector4(1f, m.souple_haut, Mathf.Max(m.souple_long, 0.05f), m.cheveux ? 0f : 1f));
                m.u.SetVector("_Balance", M(m.balancement));
                m.u.SetVector("_Flotte", M(m.flottement));
            } else m.u.SetVector("_Souple", Vector4.zero);
        }
        return m.u;
    }

    // ---- Dessin ---------------------------------------------------------
    // Groupes d'instances : maillage, matériau, instances en couleur, dessinés en rafale,
    // triées par case de 48 m pour écarter les cases hors champ.
    public static Groupe groupe_creer(Maillage m, Materiau mat, Instance[] inst, int nb) {
        // Each instance's matrix and colour are copied into g, so the caller's inst array is not
        // kept.
        Groupe g = new Groupe { m = m, mat = mat, nb = nb,
                                mat_inst = new Matrix4x4[nb], coul = new Vector4[nb] };
        float r = 1f;                               // rayon du maillage
        // The radius is the farthest reach of the bounds from the mesh origin, at least 1. With
        // centre (0, 1, 0) and extents (0.5, 1, 0.5), r ≈ 1 + 1.22 = 2.22, which is below 3, so
        // the range is 130.
        if (m != null && m.mesh != null) { Bounds b = m.mesh.bounds; r = MathF.Max(1f, b.center.magnitude + b.extents.magnitude); }
        g.portee = r < 3f ? 130f : 650f;            // les petits maillages ont une portée courte

        // Copies triées par case de 48 m ; la clé tient sur un `long` : (case z, case x).
        var cases = new long[nb]; var id = new int[nb];
        for (int k = 0; k < nb; k++) {
            Matrix4x4 md = inst[k].modele;
            int x = Mathf.FloorToInt(md.m03 / 48f), z = Mathf.FloorToInt(md.m23 / 48f);
            // The z cell goes in the high 32 bits and the x cell, as unsigned, in the low bits, so
            // equal cells sort together. The cells come from game-space translations, taken before
            // mirroring. An x of 100 m gives cell 2.
            cases[k] = ((long)z << 32) + (x & 4294967295L); id[k] = k;
        }
        // Sorting the keys reorders id alongside them, so id[k] names the instance at sorted
        // position k.
        Array.Sort(cases, id);

        var deb = new List<int>(); var num = new List<int>();
        var cen = new List<v3>(); var ray = new List<float>();
        for (int a = 0; a < nb;) {
            // e stops at the end of the run of identical keys, and each run becomes one culling
            // sphere.
            int e = a; while (e < nb && cases[e] == cases[a]) e++;        // une case = une sphère
            v3 lo = new v3(1e9f, 1e9f, 1e9f), hi = new v3(-1e9f, -1e9f, -1e9f);
            float gmax = 0f;
            for (int s = a; s < e; s++) {
                Matrix4x4 md = inst[id[s]].modele;
                v3 o = new v3(md.m03, md.m13, md.m23);
                lo = new v3(MathF.Min(lo.x, o.x), MathF.Min(lo.y, o.y), MathF.Min(lo.z, o.z));
                hi = new v3(MathF.Max(hi.x, o.x), MathF.Max(hi.y, o.y), MathF.Max(hi.z, o.z));
                // gmax is the largest length among the first two basis columns over the cell's
                // instances; it scales the mesh radius.
                gmax = MathF.Max(gmax, MathF.Max(len3(new v3(md.m00, md.m10, md.m20)),
                                                 len3(new v3(md.m01, md.m11, md.m21))));
            }
            deb.Add(a); num.Add(e - a);
            cen.Add(mul3(add3(lo, hi), 0.5f));
            // The radius is half the diagonal of the box around the cell's origins plus the mesh
            // radius times gmax. With origins (0, 0, 0) and (6, 0, 8), scale 1 and r 2, the centre
            // is (3, 0, 4) and the radius 5 + 2 = 7.
            ray.Add(len3(sub3(hi, lo)) * 0.5f + r * gmax);
            a = e;
        }
        // Copies are written in sorted order and mirrored, so cell c occupies the contiguous range
        // from case_debut[c] for case_nb[c] entries.
        for (int k = 0; k < nb; k++) {                 // dans l'ordre des cases
            Instance ins = inst[id[k]];
            g.mat_inst[k] = miroir(ins.modele);
            g.coul[k] = new Vector4(ins.couleur.x, ins.couleur.y, ins.couleur.z, ins.couleur.w);
        }
        g.case_debut = deb.ToArray(); g.case_nb = num.ToArray();
        g.case_centre = cen.ToArray(); g.case_rayon = ray.ToArray(); g.nb_cases = deb.Count;
        return g;
    }
    // Transformation du jeu en main gauche : on a retourné les positions (x = -x),
    // donc la première ligne et la première colonne (hors diagonale) changent de signe.
    public static Matrix4x4 miroir(Matrix4x4 t) {
        // For example, a translation of (5, 0, 0) becomes (−5, 0, 0), and m00 and the other
        // diagonal entries are unchanged.
        t.m01 = -t.m01; t.m02 = -t.m02; t.m03 = -t.m03;     // première ligne
        t.m10 = -t.m10; t.m20 = -t.m20; t.m30 = -t.m30;     // première colonne
        return t;
    }
    /// <summary>
    /// Game point or vector to Unity space, with the same x mirror as the vertices.
    /// </summary>
    public static Vector3 M(v3 p) { return new Vector3(-p.x, p.y, p.z); }
    // Inverse : un point du monde Unity vers le jeu (main gauche).
    public static v3 Mr(Vector3 p) { return new v3(-p.x, p.y, p.z); }

    /// <summary>
    /// Only queues the object for tracer_liste. A null mesh or material is silently ignored.
    /// </summary>
    public static void dessiner(Maillage m, Materiau mat, Matrix4x4 modele, v3 teinte) {
        if (m == null || mat == null || m.mesh == null) return;
        objets.Ajout(new Objet { m = m, mat = mat, modele = modele, teinte = teinte, pied = -1e5f });
    }
    public static void dessiner_perso(Maillage m, Materiau mat, Matrix4x4 modele,
                                      v3 teinte, float pied) {
        if (m == null || mat == null || m.mesh == null) return;
        objets.Ajout(new Objet { m = m, mat = mat, modele = modele, teinte = teinte, pied = pied });
    }
    /// <summary>
    /// Draws with BLANC as the object tint.
    /// </summary>
    public static void dessiner(Maillage m, Materiau mat, Matrix4x4 modele) { dessiner(m, mat, modele, BLANC); }
    /// <summary>
    /// Empty groups are dropped. A group must be queued again every frame, since the lists are
    /// emptied after each pass.
    /// </summary>
    public static void dessiner_groupe(Groupe g) { if (g != null && g.nb > 0) groupes.Ajout(g); }

    // ---- Modèles ---------------------------------------------------------
    // Les pièces visibles d'un modèle (après mo_calculer), au pied de sa racine ; `cherche` est
    // remplacé par `remplace` (éclair des coups). Les pièces souples proches de la caméra plient.
    public static void mo_dessiner(Modele m, Materiau cherche, Materiau remplace) {
        // pied is the world height of node 0, the root, and it is shared by every piece.
        if (m == null || m.n.n == 0) return;
        float pied = m.n.d[0].monde.m13;
        for (int i = 0; i < m.n.n; i++) {
            Noeud o = m.n.d[i];
            if (!o.vis_monde || o.m == null || o.mat == null) continue;
            Maillage ma = o.m;
            // Soft pieces bend only within 40 m of the camera; farther away they draw their rest
            // mesh.
            if (o.souple != null && o.souple.nb > 0 &&
                len3(sub3(new v3(o.monde.m03, o.monde.m13, o.monde.m23), scene.cam_pos)) < 40f)
                ma = mo_plier(m, o);
            // The replacement is matched by reference, so only that exact Materiau instance is
            // swapped.
            dessiner_perso(ma, cherche != null && o.mat == cherche ? remplace : o.mat, o.monde, o.teinte, pied);
        }
    }
    // Sommets pliés d'une pièce souple : mélange de son repère et de ceux de ses os partenaires,
    // chacun pris relativement à la pose de repos (Souplesse.relatif).
    static Maillage mo_plier(Modele m, Noeud o) {
        Souplesse sp = o.souple;
        Maillage src = o.m;
        // Built on first use. Its cpu array is cloned so bending writes into the piece's own copy,
        // never into the vertices shared with the model.
        if (o.dyn == null || !o.dyn.mesh) { o.dyn = maillage_dynamique(src); o.dyn.cpu = (Sommet[])src.cpu.Clone(); }
        // Each partner frame is brought into the piece's local space as inverse(piece) · partner
        // world · relatif. A partner index below 0 gives identity, which adds no motion.
        Matrix4x4 inv = m4_inverse_affine(o.monde);
        Matrix4x4 m0 = sp.partenaire[0] >= 0 ? inv * m.n.d[sp.partenaire[0]].monde * sp.relatif[0] : Matrix4x4.identity;
        Matrix4x4 m1 = sp.partenaire[1] >= 0 ? inv * m.n.d[sp.partenaire[1]].monde * sp.relatif[1] : Matrix4x4.identity;
        Sommet[] s = src.cpu, d = o.dyn.cpu;
        // Only vertices covered by both the weight table and the mesh are bent.
        int n = Math.Min(sp.nb_sommets, src.nb_sommets);
        for (int k = 0; k < n; k++) {
            float w0 = sp.poids[2 * k], w1 = sp.poids[2 * k + 1];
            // Vertices with no weight keep their previous values in d. The remainder w goes to the
            // piece's own frame: with w0 0.25 and w1 0, the result is 0.75·p + 0.25·(m0·p).
            if (w0 + w1 <= 0f) continue;
            float w = 1f - w0 - w1;
            v3 p = s[k].pos, nr = s[k].nor;
            // w·p + w0·(m0·p) + w1·(m1·p), de même pour la normale (sans translation)
            float x = w + w0 * m0.m00 + w1 * m1.m00, y = w0 * m0.m01 + w1 * m1.m01, z = w0 * m0.m02 + w1 * m1.m02;
            float x1 = w0 * m0.m10 + w1 * m1.m10, y1 = w + w0 * m0.m11 + w1 * m1.m11, z1 = w0 * m0.m12 + w1 * m1.m12;
            float x2 = w0 * m0.m20 + w1 * m1.m20, y2 = w0 * m0.m21 + w1 * m1.m21, z2 = w + w0 * m0.m22 + w1 * m1.m22;
            d[k].pos = new v3(x * p.x + y * p.y + z * p.z + w0 * m0.m03 + w1 * m1.m03,
                              x1 * p.x + y1 * p.y + z1 * p.z + w0 * m0.m13 + w1 * m1.m13,
                              x2 * p.x + y2 * p.y + z2 * p.z + w0 * m0.m23 + w1 * m1.m23);
            // Normals use only the blended 3×3 part, then are renormalised.
            d[k].nor = norm3(new v3(x * nr.x + y * nr.y + z * nr.z, x1 * nr.x + y1 * nr.y + z1 * nr.z, x2 * nr.x + y2 * nr.y + z2 * nr.z));
        }
        // Uploads the first n bent vertices, mirrored, to the dynamic mesh.
        maillage_maj_sommets(o.dyn, d, n);
        return o.dyn;
    }

    /// <summary>
    /// A sphere is rejected only when it lies wholly on the outer side of some plane, meaning its
    /// signed distance is below −r.
    /// </summary>
    static bool sphere_visible(Vector3 c, float r) {
        for (int k = 0; k < 6; k++) if (plans_vue[k].GetDistanceToPoint(c) < -r) return false;
        return true;
    }

    // ---- Caméra, éclairage, post-traitement -----------------------------
    // Dessine les objets et les groupes de l'image pour une caméra, puis vide les listes.
    static void tracer_liste(Camera c, bool ombres) {
        // The flag also controls culling: the portrait pass, with ombres false, skips the frustum
        // and range tests and draws every queued item.
        Plane[] plans = plans_vue; bool frustum = ombres;   // sans ombres : aucune élimination
        if (frustum) GeometryUtility.CalculateFrustumPlanes(c, plans);
        Vector3 cam = c.transform.position;
        float loin = c.farClipPlane;

        for (int e = 0; e < objets.n; e++) {
            Objet o = objets.d[e];
            if (frustum) {
                // Bounding sphere: the transformed bounds centre, with radius equal to the
                // half-diagonal times the largest axis scale, plus a 2 m margin.
                Bounds b = o.m.mesh.bounds; Matrix4x4 t = miroir(o.modele);
                Vector3 centre = t.MultiplyPoint3x4(b.center);
                float s = Mathf.Max(((Vector3)t.GetColumn(0)).magnitude,
                                    Mathf.Max(((Vector3)t.GetColumn(1)).magnitude, ((Vector3)t.GetColumn(2)).magnitude));
                if (!sphere_visible(centre, b.extents.magnitude * s + 2f)) continue;
            }
            Material mu = materiel(o.mat);
            // Shadows are cast only in a shadowed pass, and only by opaque, lit materials not
            // marked sans_ombre_portee.
            RenderParams rp = new RenderParams(mu) {
                shadowCastingMode = (ombres && !o.mat.sans_ombre_portee && !o.mat.transparent_u && !o.mat.sans_eclairage)
                                      ? ShadowCastingMode.On : ShadowCastingMode.Off,
                receiveShadows = ombres,
                matProps = mpb, layer = 0, camera = c
            };
            Matrix4x4 t2 = miroir(o.modele);
            // Final tint is the material tint times the per-object tint, component by component.
            // The shared mpb is rewritten before each RenderMesh call.
            v3 couleur = mul33(o.mat.teinte, o.teinte);
            mpb.SetVector("_Teinte", new Vector4(couleur.x, couleur.y, couleur.z, 1));
            mpb.SetFloat("_Pied", o.pied);              // y de la surface du sol (perso) ou -1e5 (objet)
            Graphics.RenderMesh(rp, o.m.mesh, 0, t2);
        }

        for (int q = 0; q < groupes.n; q++) {
            Groupe g = groupes.d[q];
            Material mu = materiel(g.mat);
            // Group colours reach the shader as the _CouleurInst array, one entry per packed
            // instance.
            mpb_inst.Clear();
            mpb_inst.SetVector("_Teinte", new Vector4(g.mat.teinte.x, g.mat.teinte.y, g.mat.teinte.z, 1));
            RenderParams rp = new RenderParams(mu) {
                shadowCastingMode = (ombres && !g.mat.sans_ombre_portee) ? ShadowCastingMode.On : ShadowCastingMode.Off,
                receiveShadows = ombres, matProps = mpb_inst, layer = 0, camera = c
            };
            int rendues = 0;
            // The loop runs one extra pass, with cs equal to nb_cases and no cell, only to flush
            // the last partial batch.
            for (int cs = 0; cs <= g.nb_cases; cs++) {
                bool proche = false;
                if (cs < g.nb_cases) {
                    v3 cen = g.case_centre[cs]; float ray = g.case_rayon[cs];
                    Vector3 c3 = M(cen);
                    // A cell draws when the horizontal distance from the camera to its sphere's
                    // edge is below the smaller of its range and the far plane, and the sphere
                    // touches the frustum. With the centre 200 m away, radius 30 and range 130:
                    // 170 ≥ 130, so it is skipped.
                    proche = !frustum || (new Vector2(c3.x - cam.x, c3.z - cam.z).magnitude - ray < Mathf.Min(g.portee, loin) && sphere_visible(c3, ray));
                }
                if (proche) {
                    int a = g.case_debut[cs], n = g.case_nb[cs];
                    while (n > 0) {
                        // A cell can straddle batches. With 1000 instances already packed and a
                        // cell of 50, 23 are copied, the batch is flushed, then the other 27
                        // follow.
                        int pr = Math.Min(n, 1023 - rendues);
                        Array.Copy(g.mat_inst, a, lot_m, rendues, pr);
                        Array.Copy(g.coul, a, lot_c, rendues, pr);
                        rendues += pr; a += pr; n -= pr;
                        if (rendues == 1023) {
                            mpb_inst.SetVectorArray("_CouleurInst", lot_c);
                            // The full colour array is sent, and entry k matches matrix k for the
                            // first rendues instances.
                            Graphics.RenderMeshInstanced(rp, g.m.mesh, 0, lot_m, rendues);
                            rendues = 0;
                        }
                    }
                }
                if (cs == g.nb_cases && rendues > 0) {
                    mpb_inst.SetVectorArray("_CouleurInst", lot_c);
                    Graphics.RenderMeshInstanced(rp, g.m.mesh, 0, lot_m, rendues);
                    rendues = 0;
                }
            }
        }
        // Every pass empties both lists, so items queued before rendu_portrait are consumed by the
        // portrait camera, and the main pass must queue its own.
        objets.Vider(); groupes.Vider();
    }

    // ---- Portraits de personnages ---------------------------------------
    // Le personnage rendu dans une texture plaquée sur son panneau.
    public static Texture tex_portrait { get { return rt_portrait; } }

    /// <summary>
    /// The size is at least 16 × 16. The camera is created once under racine_u, and the texture is
    /// rebuilt whenever the size changes.
    /// </summary>
    public static void rendu_portrait(v3 camp, v3 cible, float fov, int l, int h) {
        l = MAX(l, 16); h = MAX(h, 16);
        if (!cam_portrait) {
            var go = new GameObject("Caméra du portrait");
            go.transform.SetParent(racine_u);
            cam_portrait = go.AddComponent<Camera>();
            cam_portrait.clearFlags = CameraClearFlags.SolidColor;
            cam_portrait.backgroundColor = new Color(0, 0, 0, 0);   // fond transparent
            cam_portrait.cullingMask = 0;                           // seuls les maillages tracés pour elle
            // A lower depth than the main camera makes the portrait render first.
            cam_portrait.depth = -10f;
            cam_portrait.nearClipPlane = 0.05f;
            cam_portrait.farClipPlane = 60f;
            var cd = cam_portrait.GetUniversalAdditionalCameraData();
            cd.renderPostProcessing = false; cd.renderShadows = false;
        }
        if (!rt_portrait || rt_portrait.width != l || rt_portrait.height != h) {
            if (rt_portrait) rt_portrait.Release();
            // 24-bit depth buffer, with 4× multisampling.
            rt_portrait = new RenderTexture(l, h, 24, RenderTextureFormat.ARGB32);
            rt_portrait.antiAliasing = 4;
            cam_portrait.targetTexture = rt_portrait;
        }
        cam_portrait.enabled = true;
        // If the next frame does not call this again, rendu_debut_image turns the camera off.
        portrait_image = image_rendu;
        cam_portrait.transform.position = M(camp);
        // The camera looks from camp towards cible, both mirrored into Unity space.
        cam_portrait.transform.rotation = Quaternion.LookRotation(M(sub3(cible, camp)), Vector3.up);
        cam_portrait.fieldOfView = fov;
        tracer_liste(cam_portrait, false);
    }

    // ---- Le rendu -------------------------------------------------------
    public static void rendu_init() {
        // Must run before any drawing. A missing object shader is only logged, not treated as an
        // error.
        sh_objet  = Shader.Find("Broceliande/Objet");
        sh_transp = Shader.Find("Broceliande/Transparent");
        sh_eau    = Shader.Find("Broceliande/Eau");
        charger_photos();
        if (!sh_objet) Debug.LogError("Shader Broceliande/Objet introuvable");

        mpb = new MaterialPropertyBlock();
        mpb_inst = new MaterialPropertyBlock();
        racine_u = new GameObject("Brocéliande (rendu)").transform;

        // caméra et soleil
        cam = Camera.main;
        // The existing main camera is reused; otherwise one is created, tagged MainCamera and
        // given an audio listener.
        if (!cam) {
            var go = new GameObject("Caméra"); go.tag = "MainCamera";
            cam = go.AddComponent<Camera>();
            go.AddComponent<AudioListener>();
        }
        // The 900 m far plane also caps a group's range in tracer_liste.
        cam.nearClipPlane = 0.08f; cam.farClipPlane = 900f;
        cam.clearFlags = CameraClearFlags.Skybox;
        var cd = cam.GetUniversalAdditionalCameraData();
        cd.renderPostProcessing = true;
        cd.antialiasing = AntialiasingMode.SubpixelMorphologicalAntiAliasing;

        // Le jeu construit sa propre lumière : on coupe celles de la scène d'amorçage.
        foreach (Light l in UnityEngine.Object.FindObjectsByType<Light>(FindObjectsInactive.Exclude, FindObjectsSortMode.None))
            l.gameObject.SetActive(false);
        // Un autre volume de post-traitement outrepasserait le nôtre.
        foreach (Volume v0 in UnityEngine.Object.FindObjectsByType<Volume>(FindObjectsInactive.Exclude, FindObjectsSortMode.None))
            v0.gameObject.SetActive(false);

        // The single directional light, with soft shadows.
        soleil = new GameObject("Soleil").AddComponent<Light>();
        soleil.transform.SetParent(racine_u);
        soleil.type = LightType.Directional;
        soleil.shadows = LightShadows.Soft;
        soleil.shadowStrength = 0.92f;
        soleil.shadowBias = 0.04f;
        soleil.shadowNormalBias = 0.35f;

        // A pool of twelve point lights without shadows, disabled at start. rendu_debut_image
        // resets scene.nb_feux every frame.
        for (int k = 0; k < 12; k++) {        // feux ponctuels
            var f = new GameObject("Feu " + k).AddComponent<Light>();
            f.transform.SetParent(racine_u);
            f.type = LightType.Point; f.shadows = LightShadows.None;
            f.enabled = false;  // éteints au départ
            feux_u[k] = f;
        }

        mat_ciel = new Material(Shader.Find("Broceliande/Ciel"));
        RenderSettings.skybox = mat_ciel;
        RenderSettings.ambientMode = AmbientMode.Custom;
        RenderSettings.fog = true;
        RenderSettings.fogMode = FogMode.ExponentialSquared;

        // post-traitement : bloom doux, ACES, balance des blancs, teintes, vignette
        volume = new GameObject("Post-traitement").AddComponent<Volume>();
        volume.transform.SetParent(racine_u);
        // A global volume with priority 10, whose profile is built below and kept in fields for
        // later adjustment.
        volume.isGlobal = true; volume.priority = 10;
        var p = ScriptableObject.CreateInstance<VolumeProfile>();
        bloom = p.Add<Bloom>(true);
        bloom.threshold.Override(1f); bloom.intensity.Override(0.6f);
        bloom.scatter.Override(0.7f); bloom.highQualityFiltering.Override(true);
        tonemap = p.Add<Tonemapping>(true);
        tonemap.mode.Override(TonemappingMode.ACES);
        reglage = p.Add<ColorAdjustments>(true);
        var balance = p.Add<WhiteBalance>(true);
        balance.temperature.Override(8f); balance.tint.Override(-8f);
        var teintes = p.Add<ShadowsMidtonesHighlights>(true);
        teintes.shadows.Override(new Vector4(1.02f, 1f, 0.97f, 0));
        teintes.highlights.Override(new Vector4(1.03f, 1.01f, 0.96f, 0));
        var vign = p.Add<Vignette>(true);
        vign.intensity.Override(0.2f); vign.smoothness.Override(0.5f);
        volume.profile = p;

        // URP : distance et qualité des ombres
        if (GraphicsSettings.currentRenderPipeline is UniversalRenderPipelineAsset pipe) {
            // Writes to the active URP asset: shadows out to 156 m with 4 cascades and a 4096 map,
            // plus HDR and 4× MSAA.
            pipe.shadowDistance = 156f;
            pipe.shadowCascadeCount = 4;
            pipe.mainLightShadowmapResolution = 4096;
            pipe.supportsHDR = true;
            pipe.msaaSampleCount = 4;
        }

        // Built at the end and bound to every non-water material created by materiel afterwards.
        tex_vegetaux = vegetaux_texture();
    }

    /// <summary>
    /// Call once per frame before queuing draws. Advancing image_rendu makes every material
    /// resynchronise.
    /// </summary>
    public static void rendu_debut_image() {
        capture_hd_lire();
        image_rendu++;
        scene.nb_feux = 0;
        objets.Vider(); groupes.Vider();
        // Un portrait pas redessiné depuis une image ne sert plus à rien.
        if (cam_portrait && portrait_image < image_rendu - 1) cam_portrait.enabled = false;
    }

    // Texture de détail des végétaux (_VegTex), tuilable : R grain fin, G nervures, B taches larges.
    static Texture2D vegetaux_texture() {
        // 128 × 128 RGBA texture with mipmaps and repeat wrapping.
        const int T = 128;
        var px = new Color32[T * T];
        for (int y = 0; y < T; y++)
            for (int x = 0; x < T; x++) {
                float u = x / (float)T, v = y / (float)T;
                // Each noise call receives as its last argument the same factor it multiplies u
                // and v by: 32, 64, 4 and 8.
                float fin = bruit2_p(u * 32f, v * 32f, 11, 32) + 0.5f * bruit2_p(u * 64f, v * 64f, 12, 64);
                float large = bruit2_p(u * 4f, v * 4f, 23, 4) + 0.5f * bruit2_p(u * 8f, v * 8f, 24, 8);
                // The veins follow |sin(8π·u)|, which gives eight bands across the tile, bent by
                // the broad noise. Squaring narrows them: at u 0.0625 with no bend, the sine is 1
                // and G is 255.
                float nerv = MathF.Abs(MathF.Sin((u + 0.25f * large) * PI * 8f));
                // Noise channels are offset by 0.5, clamped to 0–1 and scaled to bytes; alpha is
                // always 255.
                px[y * T + x] = new Color32((byte)(255f * Mathf.Clamp01(0.5f + fin)), (byte)(255f * Mathf.Clamp01(nerv * nerv)),
                                            (byte)(255f * Mathf.Clamp01(0.5f + large)), 255);
            }
        var t = new Texture2D(T, T, TextureFormat.RGBA32, true) { wrapMode = TextureWrapMode.Repeat, filterMode = FilterMode.Bilinear };
        t.SetPixels32(px);
        // The argument true rebuilds the mipmaps from the new pixels.
        t.Apply(true);
        return t;
    }

    // Couleur de sommet : linéaire, lueur multipliée.
    static Vector4 G(v3 c, float k = 1f) {
        // Linearises, then scales by k. With k above 1 the values exceed the bloom threshold of 1:
        // (1, 1, 1) with k 2 becomes (2, 2, 2, 1).
        v3 l = lin(c);
        return new Vector4(l.x * k, l.y * k, l.z * k, 1f);
    }
}
