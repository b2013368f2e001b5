/*
 * Builds, animates and draws a quest-giving character at a fixed spot, and runs a chain of
 * kill-count quests taken in table order. pnj_init assembles the model once, and pnj_maj then
 * moves its head, breathing, blinking and cloth each frame. The quest state lives in three
 * statics: index_quete, quete and abattus. accepter moves quete from available to in progress,
 * pnj_ennemi_abattu moves it to ready-to-return, and rendre either opens the next table entry or
 * ends the chain. pnj_absent gates drawing, labels, talk range and aiming, and pnj_etat and
 * pnj_restaurer save and reload the three statics.
 */
using static J;

public static class C_pnj
{
    private const string NOM = "Sire Keu";
    /// <summary>
    /// Talk radius used by pnj_a_portee, measured as a full 3D distance with len3, so height
    /// differences count.
    /// </summary>
    private const float PORTEE_DIALOGUE = 7f;
    public class Quete
    {
        public string titre;
        public int cible;
        public string libelle;
        public int objectif, xp;
        /// <summary>
        /// cours is a format string: pnj_parler fills %d with the kills still needed and %s with a
        /// plural suffix.
        /// </summary>
        public string offre, cours, fin, lieu;
        public int objet;

        /// <summary>
        /// Lets a Quete reference be tested directly as a condition, meaning "not null".
        /// </summary>
        public static implicit operator bool(Quete x) { return x != null; }

        public Quete() { }

        public Quete(string p_titre = null, int p_cible = 0, string p_libelle = null, int p_objectif = 0, int p_xp = 0,
            string p_offre = null, string p_cours = null, string p_fin = null, string p_lieu = null, int p_objet = 0)
        {
            if (p_titre != null) titre = p_titre;
            cible = p_cible;
            if (p_libelle != null) libelle = p_libelle;
            objectif = p_objectif;
            xp = p_xp;
            if (p_offre != null) offre = p_offre;
            if (p_cours != null) cours = p_cours;
            if (p_fin != null) fin = p_fin;
            if (p_lieu != null) lieu = p_lieu;
            objet = p_objet;
        }

        /// <summary>
        /// MemberwiseClone copies each field; since the fields are ints and immutable strings,
        /// changing the copy leaves the table entry untouched.
        /// </summary>
        public Quete Clone() { return (Quete)MemberwiseClone(); }
    }
    /// <summary>
    /// The codes are contiguous from 0 to 3, which the range check in pnj_restaurer relies on.
    /// </summary>
    private const int Q_DISPONIBLE = 0, Q_EN_COURS = 1, Q_A_RENDRE = 2, Q_RENDUE = 3;
    /// <summary>
    /// Walked in order by index_quete; objet is the item id given on return, and 0 means no item.
    /// </summary>
    private static readonly Quete[] quetes = new Quete[]
    {
        new Quete { titre = "La chasse de Sire Keu",
            cible = C_ennemis.SANGLIER, libelle = "Sangliers abattus",
            objectif = 10, xp = 400,
            offre = "Archer ! Le banquet de la Pentecôte approche et les cuisines de Camelot sont vides. Les sangliers de Brocéliande pullulent autour de Camelot : ils retournent les jardins jusqu'au pied des remparts.\n\nAbats-en dix, et le roi Arthur entendra parler de toi.",
            cours = "Encore %d sanglier%s, archer. Les broches de Camelot n'attendent pas !",
            fin = "Dix sangliers ! Les broches tourneront toute la nuit et Camelot chantera ton nom.",
            lieu = "Autour de Camelot", objet = 22 },
        new Quete { titre = "Les pillards de Brocéliande",
            cible = C_ennemis.GOBELIN, libelle = "Gobelins abattus",
            objectif = 10, xp = 700,
            offre = "Ta flèche est sûre, archer. J'ai une tâche plus rude à te confier.\n\nUne bande de gobelins a dressé son camp à l'est d'ici, avant le cercle de pierres. Ces pillards détroussent les convois de Camelot et ont volé les tonneaux du banquet !\n\nVa à leur camp et abats-en dix. Méfie-toi : ils frappent fort et attaquent en bande.",
            cours = "Encore %d gobelin%s. Leur camp est à l'est de Camelot : suis la route de l'est.",
            fin = "Les pillards sont dispersés ! Les convois pourront de nouveau traverser Brocéliande.\n\nLe roi Arthur lui-même voudra rencontrer l'archer qui a chassé les gobelins.",
            lieu = "Camp gobelin : à l'est de Camelot", objet = 23 }
    };
    static uint graine_globale = 12345u;
    static Modele mo = new Modele();
    static int tete;
    static Visage visage = new Visage();
    static int racine_keu;
    static Materiau mt_cape, mt_cheveux;
    /// <summary>
    /// clignement counts down the seconds until the next blink; cligne_t is -1 between blinks,
    /// otherwise the time elapsed in the current blink.
    /// </summary>
    static float clignement = 1.5f, cligne_t = -1f;
    static v3 position;
    static float rotation;
    static int quete = Q_DISPONIBLE, abattus, index_quete;
    static float temps;
    static string pnj_parler_texte = "";

    /// <summary>
    /// Keeps the low 24 bits of the 32-bit draw and divides by 2^24, giving a value in [0, 1);
    /// 0xFFFFFF maps to 16777215/16777216, just under 1.
    /// </summary>
    static float hasard() { return (hasard_u32(ref graine_globale) & 0xFFFFFFu) / 16777216f; }
    static float hasard_entre(float a, float b) { return a + (b - a) * hasard(); }

    static Materiau M(float r, float g, float b) { return mat_tache(RVB(r, g, b), 12f, 0.22f, true); }

    // == Construction =====================================================
    public static void pnj_init(v3 pos, float rot)
    {
        position = pos;
        rotation = rot;

        Materiau robe = mat_motif(M(0.12f, 0.22f, 0.52f), 1, 7f);
        Materiau drap_tabard = mat_motif(M(0.86f, 0.66f, 0.16f), 5, 12f);
        Materiau cuir = mat_motif(M(0.30f, 0.19f, 0.11f), 2, 6f);
        Materiau cape_mat = mat_motif(M(0.45f, 0.10f, 0.10f), 1, 5f);
        // The cape material is kept in mt_cape so pnj_maj can set its flottement every frame.
        cape_mat.double_face = true; cape_mat.souple = true; cape_mat.souple_haut = 0f; cape_mat.souple_long = 1.4f;
        mt_cape = cape_mat;
        Materiau peau = mat_motif(M(0.5f, 0.42f, 0.34f), 4, 22f);
        Materiau or = mat_motif(mat_uni(RVB(0.85f, 0.66f, 0.20f)), 3, 10f);
        or.brillant = true;

        // == La forme de Keu, sénéchal adulte (C_silhouette) ==============
        Silhouette s = new Silhouette();
        s.peau = RVB(0.84f, 0.65f, 0.52f);
        s.poil = RVB(0.50f, 0.48f, 0.46f);
        s.iris = RVB(0.36f, 0.44f, 0.56f);
        s.barbe = 2; s.cheveux_long = 0.12f;
        s.robe = robe; s.ceinture = cuir;
        s.cape = cape_mat; s.cape_longueur = 1.55f;
        s.chaussures = cuir;
        s.ampleur = 0.02f;
        // Les bras croisés
        s.epaule = new v3[] { V3(-0.28f, 0f, 0.12f), V3(-0.28f, 0f, -0.12f) };
        s.coude = new v3[] { V3(-1.05f, 0f, -0.95f), V3(-1.00f, 0f,  0.90f) };
        s.serre = new float[] { 0.45f, 0.6f };
        s.tourne = new float[] { PI, PI };

        SilhouetteNoeuds n = new SilhouetteNoeuds();
        // mo_silhouette fills n with node indices; the root, head, face and hair material are kept
        // because pnj_maj animates them.
        C_silhouette.mo_silhouette(mo, -1, s, n);
        int racine = n.racine;
        racine_keu = racine; tete = n.tete; visage = n.visage; mt_cheveux = N(mo, n.cheveux).mat;

        // Panneaux avant de sa robe
        Materiau robe_d = nouveau_mat(or); robe_d.double_face = true;
        Materiau tab_d = drap_tabard; tab_d.double_face = true;
        mo_piece(mo, racine, envoyer(C_silhouette.c_panneau_avant(0.27f, 1.56f, 0.45f, 0.02f, 0.020f, 0f)), robe_d, V3(0,0,0));
        mo_piece(mo, racine, envoyer(C_silhouette.c_panneau_avant(0.24f, 1.55f, 0.46f, 0.02f, 0.024f, 0f)), tab_d, V3(0,0,0));
        mo_piece(mo, racine, envoyer(c_ellipsoide(0.200f, 0.055f, 0.125f, 28)), peau, V3(0f, 1.635f, -0.012f));
        // Une rangée de perles dorées en arc autour du cou
        Maillage m_perle = envoyer(c_ellipsoide(0.012f, 0.007f, 0.007f, 10));
        // bo runs from 0 to 14 inclusive, so the necklace has 15 beads.
        for (int bo = 0; bo <= 14; bo++)
        {
            // ang spans -1.15 to +1.15 rad. At bo=7, ang=0 puts the bead at x=0, y=1.42, z=0.16.
            // At bo=0, ang=-1.15 gives x≈-0.155, y≈1.52, z≈0.116, so the ends rise and curve back
            // toward the neck.
            float ang = -1.15f + 2.30f * bo / 14f;
            v3 pb = V3(sinf_(ang) * 0.17f, 1.42f + 0.17f * (1f - cosf_(ang)), 0.085f + 0.075f * cosf_(ang));
            int ib = mo_piece(mo, racine, m_perle, or, pb);
            // Each bead's yaw follows its place on the arc, and odd beads get an extra 0.6 rad
            // roll so neighbours alternate.
            N(mo, ib).rot = V3(0f, -ang * 0.9f, ang * 0.5f + (bo & 1) * 0.6f);
        }
        // Un médaillon doré sur la poitrine
        int medaillon = mo_piece(mo, racine, envoyer(c_cylindre(0.032f, 0.032f, 0.008f, 24, true)), or, V3(0, 1.40f, 0.168f));
        // The disc gets a quarter turn about x.
        N(mo, medaillon).rot.x = HALF_PI;
        // Placed 5 mm in front of the medallion, at z 0.173 against 0.168, so it sits on its face.
        mo_piece(mo, racine, envoyer(c_ellipsoide(0.016f, 0.016f, 0.006f, 16)), robe, V3(0, 1.40f, 0.173f));
    }

    /// <summary>
    /// Hands back the rotation through the ref parameter and returns the position.
    /// </summary>
    public static v3 test_position_pnj(ref float rot) { rot = rotation; return position; }

    // == Animation ========================================================
    public static void pnj_maj(float dt)
    {
        temps += dt;
        v3 vers = sub3(archer.pos, position);
        float tx = 0f;
        // Only within 10 units does the head track the archer; farther away tx stays 0 and the
        // head eases back to face forward.
        if (len3(vers) < 10f)
        {
            float c = cosf_(-rotation), s = sinf_(-rotation);
            // Rotates the offset by -rotation into the character's own frame, so atan2(x, z) is
            // the yaw relative to where it faces, clamped to ±0.9 rad.
            float x = c * vers.x + s * vers.z, z = -s * vers.x + c * vers.z;
            tx = clampf(atan2f_(x, z), -0.9f, 0.9f);
        }
        Noeud tete_n = N(mo, tete);
        // The blend factor dt*3 is capped at 1, so a frame longer than about 0.33 s snaps the head
        // straight to its target.
        tete_n.rot.y = lerp_angle(tete_n.rot.y, tx, minf(1f, dt * 3f));
        tete_n.rot.x = sinf_(temps * 0.8f) * 0.02f;
        tete_n.rot.z = sinf_(temps * 0.27f) * 0.03f;

        float resp = sinf_(temps * 1.5f);
        // Breathing swells depth most (±1%), width less (±0.6%) and height least (±0.3%).
        N(mo, racine_keu).ech = V3(1f + 0.006f * resp, 1f + 0.003f * resp, 1f + 0.010f * resp);

        // Clignement périodique
        clignement -= dt;
        // A new blink starts only when none is running; the next gap is 2.5 s plus up to 3 s taken
        // from a sine of time, so it falls between 2.5 and 5.5 s.
        if (clignement <= 0f && cligne_t < 0f) { cligne_t = 0f; clignement = 2.5f + 3f * (0.5f + 0.5f * sinf_(temps * 7.3f)); }
        float cl = 0f;
        // cl rises from 0 to 1 and back over 0.17 s, for example 1 at 0.085 s; once past 0.17 s,
        // cligne_t returns to -1 and the blink ends.
        if (cligne_t >= 0f) { cligne_t += dt; cl = sinf_(PI * minf(cligne_t / 0.17f, 1f)); if (cligne_t > 0.17f) cligne_t = -1f; }
        visage_cligner(mo, visage, cl);
        v3 avant = V3(-sinf_(rotation), 0f, -cosf_(rotation));
        // avant is the facing direction for this yaw; the cape flutter leans slightly that way,
        // plus a small fixed x offset.
        mt_cape.flottement = add3(mul3(avant, 0.012f), V3(0.006f, 0f, 0f));
        mt_cheveux.flottement = V3(0.003f, 0f, 0.002f);
    }

    // == Affichage ========================================================
    public static bool pnj_absent() { return C_donneurs.donneur_avancement("lancelot") >= 5 && C_donneurs.donneur_avancement("lunette") < 5; }

    public static void pnj_dessiner()
    {
        if (pnj_absent()) return;
        // Translation times rotation about y, so the model turns in place, then sits at position.
        mo_calculer(mo, m4_mul(m4_translation(position), m4_rot_y(rotation)));
        mo_dessiner(mo, null, null);
    }

    public static void pnj_etiquettes()
    {
        if (pnj_absent()) return;
        if (quete != Q_RENDUE)
        {
            // Grey while a quest is in progress, gold otherwise. The symbol is "!" for an offer
            // and "?" for an active or finished hunt, and it bobs ±0.06 above 2.45.
            Coul4 cc = quete == Q_EN_COURS ? C4(0.65f, 0.65f, 0.62f, 1f) : C4(1f, 0.82f, 0.15f, 1f);
            C_hud.etiquette_monde(add3(position, V3(0f, 2.45f + sinf_(temps * 2.5f) * 0.06f, 0f)), quete == Q_DISPONIBLE ? "!" : "?", 0.64f, cc, 1);
        }
        C_hud.etiquette_monde(add3(position, V3(0f, 2.18f, 0f)), "Sire Keu\nSénéchal de Camelot", 0.144f, C4(0.95f, 0.85f, 0.55f, 1f), 0);
    }
    public static string pnj_nom() { return NOM; }
    public static bool pnj_a_portee() { return !pnj_absent() && len3(sub3(archer.pos, position)) < PORTEE_DIALOGUE; }

    /// <summary>
    /// Marches along o + d*t in 0.1 steps for t below 30 (300 samples). A hit is a point within 0.5
    /// horizontally of the character and between 0 and 2.6 above its base. Reach scales with the
    /// length of d: 30 units if d is a unit vector.
    /// </summary>
    public static bool pnj_vise_par(v3 o, v3 d)
    {
        if (pnj_absent()) return false;
        for (float t = 0f; t < 30f; t += 0.1f)
        {
            v3 q = sub3(add3(o, mul3(d, t)), position);
            float dist = sqrtf_(q.x * q.x + q.z * q.z);
            if (dist < 0.5f && q.y > 0f && q.y < 2.6f) return true;
        }
        return false;
    }

    // == Quêtes ===========================================================
    private static void maj_suivi()
    {
        Quete q = quetes[index_quete];
        string[] lignes = new string[2];
        // For example "Sangliers abattus : 3 / 10".
        lignes[0] = fmt("%s : %d / %d", q.libelle, abattus, q.objectif);
        if (quete == Q_A_RENDRE)
        {
            lignes[1] = "Retournez voir Sire Keu à la grande porte de Camelot";
            C_hud.hud_maj_quete(0, q.titre, lignes, 2, true);
        }
        else
        {
            lignes[1] = q.lieu;
            C_hud.hud_maj_quete(0, q.titre, lignes, 2, false);
        }
        // détails de la quête : le marqueur indique où chasser ou où la rendre
        v3 but = quete == Q_A_RENDRE ? position : C_journal.lieu_espece(q.cible);
        C_hud.hud_quete_details(0, NOM, q.offre, but);
    }

    static void accepter()
    {
        quete = Q_EN_COURS;
        // Each accepted quest starts its count from zero.
        abattus = 0;
        maj_suivi();
        C_hud.hud_annoncer(fmt("Nouvelle quête : %s", quetes[index_quete].titre), 2.5f);
        C_son.son_interface(14, 0.6f);
    }

    static void rendre()
    {
        Quete q = quetes[index_quete];
        C_hud.hud_cacher_quete(0);
        C_hud.hud_annoncer(fmt("Quête terminée : %s", q.titre), 3f);
        C_son.son_interface(14, 1.0f);
        C_archer.archer_gagner_xp(q.xp);
        if (q.objet != 0) C_objets.objet_recu(q.objet, "quête");
        // Moves to the next table entry while one remains; otherwise the chain is marked finished.
        if (index_quete < quetes.Length - 1)
        {
            index_quete++;
            quete = Q_DISPONIBLE;
            // Opens the next offer at once, so the player sees it without walking away and back.
            pnj_parler(); // Keu présente la quête suivante
        }
        else
        {
            quete = Q_RENDUE;
            C_hud.hud_annoncer("Quête terminée !\nViviane, la Dame du Lac, vous attend sur la rive.", 3.5f);
        }
    }

    public static void pnj_parler()
    {
        Quete q = quetes[index_quete];
        switch (quete)
        {
            case Q_DISPONIBLE:
                // The reward shown is xp_gagne(q.xp), while rendre passes the raw q.xp to
                // archer_gagner_xp.
                pnj_parler_texte = fmt("%s\n\nRécompense : %d points d'expérience et %s", q.offre,
                    xp_gagne(q.xp), C_objets.objet(q.objet).nom);
                // Refuser has no action, so quete stays available and the offer reappears on the
                // next talk.
                Bouton[] b1 = { new Bouton("Accepter", delegate { accepter(); }), new Bouton("Refuser", null) };
                C_hud.hud_dialogue(NOM, pnj_parler_texte, b1, 2);
                break;
            case Q_EN_COURS:
                int rst = q.objectif - abattus;
                // For example rst=3 gives "Encore 3 sangliers", and rst=1 gives the singular.
                pnj_parler_texte = fmt(q.cours, rst, rst > 1 ? "s" : "");
                Bouton[] b2 = { new Bouton("Fermer", null) };
                C_hud.hud_dialogue(NOM, pnj_parler_texte, b2, 1);
                break;
            case Q_A_RENDRE:
                pnj_parler_texte = fmt("%s\n\nRécompense : %d points d'expérience et %s", q.fin,
                    xp_gagne(q.xp), C_objets.objet(q.objet).nom);
                Bouton[] b3 = { new Bouton("Terminer la quête", delegate { rendre(); }) };
                C_hud.hud_dialogue(NOM, pnj_parler_texte, b3, 1);
                break;
            // Reached only for Q_RENDUE, once every quest has been returned.
            default:
                Bouton[] b4 = { new Bouton("Fermer", null) };
                C_hud.hud_dialogue(NOM, "Grâce à toi, Camelot fêtera la Pentecôte en paix.\n\nOn dit que Viviane, la Dame du Lac, te fait demander. Elle t'attend sur la rive du lac.", b4, 1);
                break;
        }
    }

    public static v3 pnj_position() { return position; }
    // un marqueur flotte tant que Keu a quelque chose à donner : offre en
    // attente ou quête à rendre
    public static bool pnj_a_quete() { return quete == Q_DISPONIBLE || quete == Q_A_RENDRE; }

    public static void pnj_ennemi_abattu(int espece)
    {
        Quete q = quetes[index_quete];
        // Kills count only while a quest is in progress and only for its target species.
        if (quete != Q_EN_COURS || espece != q.cible) return;
        // Clamped so the count never exceeds the objective.
        abattus = MIN(abattus + 1, q.objectif);
        if (abattus >= q.objectif)
        {
            quete = Q_A_RENDRE;
            C_son.son_interface(14, 0.8f);
            C_hud.hud_annoncer("Objectif accompli !\nRetournez voir Sire Keu.", 3f);
        }
        // Runs after any state change, so the tracker line switches to "return" on the kill that
        // completes the objective.
        maj_suivi();
    }

    public static void pnj_etat(ref int i, ref int q, ref int a) { i = index_quete; q = quete; a = abattus; }

    public static void pnj_restaurer(int i, int q, int a)
    {
        // An out-of-range index or state resets all three values to the start of the chain.
        if (i < 0 || i >= quetes.Length || q < Q_DISPONIBLE || q > Q_RENDUE) { i = 0; q = Q_DISPONIBLE; a = 0; }
        index_quete = i;
        quete = q;
        // The count is clamped separately: for the first quest, 15 becomes 10 and -2 becomes 0.
        abattus = MIN(MAX(a, 0), quetes[i].objectif);
        // The HUD tracker is rebuilt only for an active or ready-to-return quest; otherwise slot 0
        // is hidden.
        if (quete == Q_EN_COURS || quete == Q_A_RENDRE) maj_suivi(); else C_hud.hud_cacher_quete(0);
    }
}
