// liens.cs — la Pierre de rappel.
//
// Près des donneurs de quêtes se dresse une pierre de lien gravée d'une rune. Touchez-la pour y lier
// votre pierre de rappel ; ensuite, la pierre de rappel vous ramène au château de Camelot ou à la
// pierre de lien choisie.

using System.Text;

/// <summary>
/// Manages the bind stones that stand beside quest givers and the recall stone that carries the
/// Archer back to Camelot or to the bound stone. lien_parler opens a stone's dialogue and records
/// the stone in parle_a, and its button calls lier to bind it. rappel_utiliser opens the recall
/// dialogue, and its buttons call commencer, which arms the cast state (incante, incante_t,
/// incante_pos, incante_pv). liens_maj must then run every frame: it interrupts the cast or
/// teleports once INCANTATION seconds have passed, and it sets the cooldown. liens_construire must
/// run before liens_dessiner can draw anything, and liens_ecrire and liens_restaurer persist
/// lien_choisi and rappel_recharge.
/// </summary>
public static class C_liens
{
    /// <summary>
    /// Horizontal reach in metres between the Archer and a stone's centre, used only by
    /// lien_a_portee.
    /// </summary>
    private const float PORTEE_LIEN = 3.2f;
    /// <summary>
    /// Cast length in seconds. It ends the cast in liens_maj, divides the progress fraction for
    /// drawing and the HUD bar, and is shown truncated to an integer in the dialogue text.
    /// </summary>
    private const float INCANTATION = 6.0f;

    /// <summary>
    /// Generator state that J.hasard_u32 advances in place through the ref on each hasard call.
    /// </summary>
    private static uint graine_globale = 12345;

    /// <summary>
    /// Cooldown in seconds given after each completed teleport, and the upper bound when a saved
    /// cooldown is restored.
    /// </summary>
    public static float RAPPEL_RECHARGE = 180;             // recharge
    /// <summary>
    /// Remaining cooldown in seconds. liens_maj lowers it by dt and clamps it at 0, and
    /// rappel_utiliser refuses to open while it is positive.
    /// </summary>
    public static float rappel_recharge;

    /// <summary>
    /// Keeps the low 24 bits and divides by 2^24, so the result lies in [0, 1). The largest value,
    /// 16777215/16777216, is just under 1, and each step is exact in a float's 24-bit mantissa.
    /// </summary>
    static float hasard() { return (float)(J.hasard_u32(ref graine_globale) & 16777215u) / 16777216f; }
    /// <summary>
    /// Maps hasard linearly onto [a, b), for example a=2, b=4, hasard 0.5 gives 3.
    /// </summary>
    static float hasard_entre(float a, float b) { return a + (b - a) * hasard(); }

    // =====================================================================
    // les pierres de lien
    // =====================================================================
    public class DefLien
    {
        /// <summary>
        /// Quest-giver index passed to C_donneurs to get the stone's anchor position and facing.
        /// </summary>
        public int donneur;
        public string nom;

        /// <summary>
        /// Lets a DefLien be used directly as a condition, true when the reference is non-null.
        /// </summary>
        public static implicit operator bool(DefLien x) { return x != null; }

        public DefLien() { }

        public DefLien(int p_donneur = 0, string p_nom = null)
        {
            donneur = p_donneur;
            if (p_nom != null) nom = p_nom;
        }

        /// <summary>
        /// Shallow copy; nom is shared, which is harmless because strings are immutable.
        /// </summary>
        public DefLien Clone() { return (DefLien)MemberwiseClone(); }
    }

    /// <summary>
    /// A stone's index in this table is its identity. It is saved as lien_rappel, and lien_parler
    /// picks the region from it (0–3, 4–11, 12 and up), so reordering entries changes saved binds
    /// and region names.
    /// </summary>
    static readonly DefLien[] LIENS = {
        new DefLien{ donneur=6,  nom="Gué-Fleuri" },
        new DefLien{ donneur=0,  nom="Le bois des loups" },
        new DefLien{ donneur=1,  nom="Le chemin de l'est" },
        new DefLien{ donneur=2,  nom="La lande du Val" },
        new DefLien{ donneur=3,  nom="L'orée de la Gaste" },
        new DefLien{ donneur=9,  nom="Le moulin de la Rivière Rouge" },
        new DefLien{ donneur=10, nom="La carrière des Saxons" },
        new DefLien{ donneur=11, nom="L'abbaye de Saint-Aaron" },
        new DefLien{ donneur=12, nom="Le carrefour de la Gaste" },
        new DefLien{ donneur=17, nom="Le chemin de la Chapelle Verte" },
        new DefLien{ donneur=7,  nom="Le cimetière des rois oubliés" },
        new DefLien{ donneur=8,  nom="La hêtraie des loups noirs" },
        new DefLien{ donneur=13, nom="Le bac de Barinthe" },
        new DefLien{ donneur=14, nom="Lac-Brume" },
        new DefLien{ donneur=15, nom="Le pied du Tor" },
        new DefLien{ donneur=16, nom="Les jardins de Morgane" },
        new DefLien{ donneur=18, nom="Le relais de la Charrette" },
        new DefLien{ donneur=19, nom="Les mines d'argent" },
        new DefLien{ donneur=20, nom="Le cimetière de l'Avenir" },
        new DefLien{ donneur=21, nom="Le Pont sous l'Eau" },
        new DefLien{ donneur=22, nom="Le Pont de l'Épée" },
        new DefLien{ donneur=23, nom="Le château de Gorre" },
        new DefLien{ donneur=25, nom="Le pommier des reines" },
        new DefLien{ donneur=26, nom="Caerleon" },
        new DefLien{ donneur=28, nom="Les falaises" },
        new DefLien{ donneur=29, nom="Le cromlech des reines" },
        new DefLien{ donneur=30, nom="La forêt d'Estregales" },
        new DefLien{ donneur=31, nom="La Douloureuse Garde" },
        new DefLien{ donneur=32, nom="Le camp de la Quête" },
        new DefLien{ donneur=33, nom="La Forêt Périlleuse" },
        new DefLien{ donneur=34, nom="Le château des Pucelles" },
        new DefLien{ donneur=35, nom="La Nef de Salomon" },
        new DefLien{ donneur=36, nom="La Chapelle Périlleuse" },
        new DefLien{ donneur=37, nom="Corbenic" },
    };
    static int NB_LIENS { get { return LIENS.Length; } }
    /// <summary>
    /// -1 means no stone is bound and only Camelot is offered. liens_restaurer resets any
    /// out-of-range saved value to -1.
    /// </summary>
    static int lien_choisi = -1;   // la pierre de lien à laquelle la pierre de rappel est liée

    /// <summary>
    /// All stay null until liens_construire. m_menhir doubles as the "built" flag checked by
    /// liens_construire and liens_dessiner.
    /// </summary>
    static Maillage m_menhir, m_socle, m_rune_v, m_rune_d, m_eclat;
    static Materiau mt_pierre, mt_rune, mt_rune_or, mt_eclat, mt_eclat_or;

    public static int liens_nombre() { return NB_LIENS; }
    /// <summary>
    /// Any index outside the table, including -1, yields "Camelot", so callers can pass lien_choisi
    /// without checking it first.
    /// </summary>
    public static string lien_nom(int k) { return k >= 0 && k < NB_LIENS ? LIENS[k].nom : "Camelot"; }
    public static int lien_actuel() { return lien_choisi; }

    // la pierre se dresse à 4,2 m sur le côté du donneur, un peu en arrière.
    public static v3 lien_position(int k)
    {
        v3 d = C_donneurs.donneur_position(LIENS[k].donneur);
        float r = C_donneurs.donneur_rotation(LIENS[k].donneur);
        float sx = J.sinf_(r), cz = J.cosf_(r);
        float rx = cz, rz = -sx;
        float x = d.x + rx * 4.2f - sx * 1.2f;
        float z = d.z + rz * 4.2f - cz * 1.2f;
        return J.V3(x, C_monde.hauteur(x, z), z);
    }
    static float lien_rotation(int k) { return C_donneurs.donneur_rotation(LIENS[k].donneur); }

    // où l'on atterrit en sortant de la pierre : un peu devant.
    static v3 lien_arrivee(int k, ref float cap)
    {
        v3 p = lien_position(k);
        float r = lien_rotation(k);
        float x = p.x + J.sinf_(r) * 2.2f, z = p.z + J.cosf_(r) * 2.2f;
        cap = r;
        return J.V3(x, C_monde.hauteur(x, z), z);
    }

    // les pierres de lien sont des repères : personne ne les construit par-dessus.
    public static bool liens_libre(float x, float z, float marge)
    {
        for (int k = 0; k < NB_LIENS; k++)
        {
            v3 p = lien_position(k);
            if (J.dist2d(x, z, p.x, p.z) < 3.5f + marge) return false;
        }
        return true;
    }

    // les maillages, matériaux et obstacles des pierres de lien.
    public static void liens_construire()
    {
        if (m_menhir != null) return;
        m_menhir = J.envoyer(J.c_roc(0.52f, 1.42f, 0.36f, 907, 0.42f));
        m_socle = J.envoyer(J.c_cylindre(0.95f, 1.08f, 0.20f, 9, true));
        m_rune_v = J.envoyer(J.c_boite(J.V3(0.055f, 0.78f, 0.03f)));
        m_rune_d = J.envoyer(J.c_boite(J.V3(0.045f, 0.34f, 0.03f)));
        m_eclat = J.envoyer(J.c_ellipsoide(0.04f, 0.07f, 0.04f, 8));
        Materiau pr = J.mat_simple(J.RVB(0.62f, 0.62f, 0.66f));
        pr.surface = 1; pr.mousse = 0.45f; pr.rugosite = 0.9f; pr.enveloppe = 0.20f;
        pr.tex = 11; pr.tex_echelle = 0.5f;
        mt_pierre = J.nouveau_mat(pr);
        Materiau ru = J.mat_simple(J.RVB(0.55f, 0.80f, 1.00f));
        ru.sans_eclairage = true; ru.sans_ombre_portee = true; ru.emission = J.RVB(0.6f, 1.1f, 2.6f);
        mt_rune = J.nouveau_mat(ru);
        Materiau ro = J.mat_simple(J.RVB(1.00f, 0.85f, 0.40f));
        ro.sans_eclairage = true; ro.sans_ombre_portee = true; ro.emission = J.RVB(2.6f, 1.7f, 0.45f);
        mt_rune_or = J.nouveau_mat(ro);
        Materiau ec = J.mat_simple(J.RVB(0.60f, 0.85f, 1.00f));
        ec.sans_eclairage = true; ec.sans_ombre_portee = true; ec.alpha = 0.85f;
        ec.emission = J.RVB(1.2f, 1.8f, 3.2f);
        mt_eclat = J.nouveau_mat(ec);
        Materiau eo = J.mat_simple(J.RVB(1.00f, 0.85f, 0.40f));
        eo.sans_eclairage = true; eo.sans_ombre_portee = true; eo.alpha = 0.85f;
        eo.emission = J.RVB(3.0f, 2.0f, 0.6f);
        mt_eclat_or = J.nouveau_mat(eo);
        for (int k = 0; k < NB_LIENS; k++)
        {
            v3 p = lien_position(k);
            // Obstacle of radius 0.62 and height 2.7 at the stone's base; test_liens skips it by
            // matching its centre.
            J.obstacle(p.x, p.z, 0.62f, 2.7f, p.y);
        }
    }
    /// <summary>
    /// Draws one vertical bar and three short bars in the stone's local frame, about 0.4 in front
    /// of its centre: two tilted ±0.62 rad near the top and one turned a quarter turn and squashed
    /// lower down. lueur is a grey tint that scales their colour.
    /// </summary>
    static void dessiner_rune(UnityEngine.Matrix4x4 baseM, Materiau mt, float lueur)
    {
        v3 col = J.RVB(lueur, lueur, lueur);
        J.dessiner(m_rune_v, mt, J.m4_mul(baseM, J.m4_translation(J.V3(0, 1.25f, 0.40f))), col);
        J.dessiner(m_rune_d, mt, J.m4_mul(baseM, J.m4_trs(J.V3(-0.10f, 1.56f, 0.39f), J.V3(0, 0,  0.62f), J.V3(1, 1, 1))), col);
        J.dessiner(m_rune_d, mt, J.m4_mul(baseM, J.m4_trs(J.V3( 0.10f, 1.56f, 0.39f), J.V3(0, 0, -0.62f), J.V3(1, 1, 1))), col);
        J.dessiner(m_rune_d, mt, J.m4_mul(baseM, J.m4_trs(J.V3(0, 0.92f, 0.395f), J.V3(0, 0, J.PI / 2), J.V3(0.9f, 0.7f, 1))), col);
    }

    static bool incantation_en_cours() { return incante > -2; }

    /// <summary>
    /// incante_en_cours tests only incante &gt; -2, so -1 (Camelot) and any stone index both count
    /// as casting.
    /// </summary>
    static int incante = -2;          // -2 : rien ; -1 : retour Camelot ; sinon le numéro de lien
    /// <summary>
    /// incante_t is elapsed cast time in seconds. incante_pv is the health reference that damage is
    /// measured against.
    /// </summary>
    static float incante_t = 0, incante_pv;
    static v3 incante_pos;
    static string rappel_utiliser_texte = "";

    /// <summary>
    /// Refuses while dead or underground, and rejects stone indices past the table. A dest of -1
    /// casts toward Camelot; this includes vers_lien when nothing is bound. The start position and
    /// health are stored for the interruption checks in liens_maj.
    /// </summary>
    static void commencer(int dest)
    {
        if (J.archer.mort || C_instance.en_instance) { ; return; }
        if (dest >= 0 && dest >= NB_LIENS) { ; return; }
        incante = dest; incante_t = 0;
        incante_pos = J.archer.pos; incante_pv = J.archer.pv;
        C_hud.hud_annoncer(J.fmt("Incantation : %s…", dest < 0 ? "le château de Camelot" : LIENS[dest].nom), 1.6f);
        C_son.son_interface((int)E_son.SON_LIEN, 0.35f);
    }

    static void vers_camelot() { commencer(-1); }

    /// <summary>
    /// Reads lien_choisi when the button is pressed, not when the dialogue was opened.
    /// </summary>
    static void vers_lien()
    {
        commencer(lien_choisi);
    }

    /// <summary>
    /// Clears the cast without charging the cooldown.
    /// </summary>
    static void interrompre(string pourquoi)
    {
        incante = -2;
        C_hud.hud_annoncer(J.fmt("Incantation interrompue : %s.", pourquoi), 1.6f);
    }

    /// <summary>
    /// The checks run in order: death, instance, an active cast (a second use cancels it), then
    /// cooldown. The wait rounds up: 61.2 s gives (int)62.19 = 62, shown as "1 min 02 s", and 0.3 s
    /// shows "1 s". It returns true only when a dialogue opens; the cast itself starts from a
    /// button, and "Annuler" has no callback.
    /// </summary>
    public static bool rappel_utiliser()
    {
        if (J.archer.mort) return false;
        if (C_instance.en_instance)
        {
            C_hud.hud_annoncer("La pierre de rappel reste froide sous la terre.", 1.8f);
            return false;
        }
        if (incantation_en_cours()) { interrompre("vous l'avez arrêtée"); return false; }
        if (rappel_recharge > 0)
        {
            int s = (int)(rappel_recharge + 0.99f);
            C_hud.hud_annoncer(s >= 60
                ? J.fmt("La pierre de rappel se recharge : encore %d min %02d s.", s / 60, s % 60)
                : J.fmt("La pierre de rappel se recharge : encore %d s.", s), 1.6f);
            return false;
        }
        // With a bound stone the dialogue has three buttons; otherwise it has two. The last
        // argument to hud_dialogue is the button count.
        if (lien_choisi >= 0)
        {
            rappel_utiliser_texte = J.fmt(
                "La rune s'éveille sous vos doigts. Où voulez-vous qu'elle vous porte ?\n\n"
                + "Pierre de lien choisie : %s.\n\n"
                + "L'incantation dure %d secondes : ne bougez pas, et ne vous faites pas frapper.",
                LIENS[lien_choisi].nom, (int)INCANTATION);
            var bt = new Bouton[] {
                new Bouton("Le château de Camelot", vers_camelot),
                new Bouton(LIENS[lien_choisi].nom, vers_lien),
                new Bouton("Annuler", null)
            };
            C_hud.hud_dialogue("Pierre de rappel", rappel_utiliser_texte, bt, 3);
        }
        else
        {
            rappel_utiliser_texte = J.fmt(
                "La rune s'éveille sous vos doigts. Elle peut vous ramener au château de Camelot.\n\n"
                + "Pour qu'elle vous porte ailleurs, touchez une pierre de lien : il y en a près des donneurs de quêtes de chaque royaume.\n\n"
                + "L'incantation dure %d secondes : ne bougez pas, et ne vous faites pas frapper.",
                (int)INCANTATION);
            var bt = new Bouton[] {
                new Bouton("Le château de Camelot", vers_camelot),
                new Bouton("Annuler", null)
            };
            C_hud.hud_dialogue("Pierre de rappel", rappel_utiliser_texte, bt, 2);
        }
        return true;
    }

    // =====================================================================
    // test_liens : position de chaque pierre et obstacle le plus proche.
    // =====================================================================
    public static void test_liens()
    {
        for (int k = 0; k < NB_LIENS; k++)
        {
            v3 p = lien_position(k);
            v3 a = lien_arrivee(k, ref J.poubelle);
            Liste vois;
            int nv = C_monde.obstacles_proches(p.x, p.z, out vois);
            float meilleur = 1e9f; int qui = -1;
            for (int i = 0; i < nv; i++)
            {
                ref Obstacle ob = ref J.obstacles.d[vois[i]];
                if (J.absf(ob.x - p.x) < 0.01f && J.absf(ob.z - p.z) < 0.01f) continue;
                float extra = J.dist2d(p.x, p.z, ob.x, ob.z) - ob.r;
                if (extra < meilleur) { meilleur = extra; qui = vois[i]; }
            }
            J.fprintf(J.stderr, "lien %2d %-32s : %7.1f %7.1f (sol %5.1f)  arrivée %7.1f %7.1f (sol %5.1f)  obstacle le plus proche %.1f m%s\n",
                k, LIENS[k].nom, p.x, p.z, p.y, a.x, a.z, a.y, meilleur, qui < 0 ? " (aucun)" : "");
        }
    }

    // =====================================================================
    // liens_maj
    // =====================================================================
    public static void liens_maj(float dt)
    {
        // The cooldown ticks whether or not a cast is running.
        if (rappel_recharge > 0) rappel_recharge = J.maxf(0, rappel_recharge - dt);
        if (!incantation_en_cours()) return;
        // Death cancels the cast silently, with no message.
        if (J.archer.mort) { incante = -2; return; }
        if (C_instance.en_instance) { interrompre("vous êtes sous terre"); return; }
        // Horizontal drift above 0.25 or leaving the ground breaks the cast; vertical movement
        // alone does not count.
        if (J.dist2d(J.archer.pos.x, J.archer.pos.z, incante_pos.x, incante_pos.z) > 0.25f || !J.archer.au_sol)
        { interrompre("vous avez bougé"); return; }
        // Damage is measured against the highest health seen during the cast. For example,
        // starting at 100 and healing to 110 raises the reference, so a drop to 109.4 interrupts
        // the cast.
        if (J.archer.pv < incante_pv - 0.5f) { interrompre("vous avez été frappé"); return; }
        incante_pv = J.maxf(incante_pv, J.archer.pv);
        incante_t += dt;
        if (incante_t < INCANTATION) return;

        // The destination and message are computed before incante is reset, because incante
        // indexes LIENS.
        float cap = 0;
        v3 dest;
        if (incante < 0) dest = C_archer.archer_point_depart(ref cap);
        else dest = lien_arrivee(incante, ref cap);
        string ou = incante < 0 ? "au château de Camelot" : J.fmt("à la pierre de lien : %s", LIENS[incante].nom);
        incante = -2;
        C_archer.archer_teleporter(dest, cap);
        // After the teleport, every living enemy is calmed, the cooldown restarts and the Archer
        // gets a flash.
        for (int i = 0; i < J.MAX_ENNEMIS; i++) if (J.ennemi_vivant(J.ennemis[i])) C_ennemis.ennemi_calmer(J.ennemis[i]);
        rappel_recharge = RAPPEL_RECHARGE;
        J.archer.eclat = 1.0f;
        C_son.son_interface((int)E_son.SON_LIEN, 0.7f);
        C_hud.hud_annoncer(J.fmt("La pierre de rappel vous a porté %s.", ou), 2.5f);
        J.journal("Pierre de rappel : %s.", ou);
    }

    // =====================================================================
    // dialogue d'une pierre de lien + dessin du monde
    // =====================================================================
    static void lier()
    {
        // parle_a is set by lien_parler, so this button only binds when a stone dialogue opened
        // it.
        if (parle_a < 0) return;
        lien_choisi = parle_a;
        C_hud.hud_annoncer(J.fmt("Pierre de rappel liée : %s.", LIENS[parle_a].nom), 2.5f);
        C_son.son_interface((int)E_son.SON_LIEN, 0.8f);
        J.journal("Pierre de rappel liée à : %s.", LIENS[parle_a].nom);
    }

    static int parle_a = -1;
    static string lien_parler_texte = "";

    public static void lien_parler(int k)
    {
        parle_a = k;
        // The region comes from the index alone: 0–3 Brocéliande, 4–11 la Gaste Forêt, 12 and up
        // les Marais d'Avalon.
        string au = k < 4 ? "Brocéliande" : (k < 12 ? "la Gaste Forêt" : "les Marais d'Avalon");
        Bouton[] bt;
        // At the already bound stone, only "Fermer" is offered, so lier cannot rebind the same
        // stone.
        if (k == lien_choisi)
        {
            lien_parler_texte = J.fmt(
                "Une pierre levée de %s, gravée d'une rune de Merlin. La rune luit d'or : votre pierre "
                + "de rappel est liée ici.\n\nUtilisez la pierre de rappel (dans le sac ou la barre "
                + "d'action) pour revenir à cet endroit, ou au château de Camelot.", au);
            bt = new Bouton[] { new Bouton("Fermer", null) };
            C_hud.hud_dialogue(J.fmt("Pierre de lien — %s", LIENS[k].nom), lien_parler_texte, bt, 1);
            return;
        }
        lien_parler_texte = J.fmt(
            "Une pierre levée de %s, gravée d'une rune de Merlin. La rune répond à votre pierre de rappel.\n\n"
            + "Votre pierre de rappel est liée à : %s.\n\nLiez-la ici pour pouvoir y revenir d'où "
            + "que vous soyez (vous pourrez toujours rentrer à Camelot).",
            au, lien_choisi >= 0 ? LIENS[lien_choisi].nom : "aucune pierre de lien (seulement le château de Camelot)");
        bt = new Bouton[] {
            new Bouton("Lier ma pierre de rappel ici", lier),
            new Bouton("Fermer", null)
        };
        C_hud.hud_dialogue(J.fmt("Pierre de lien — %s", LIENS[k].nom), lien_parler_texte, bt, 2);
    }

    // la première pierre de lien à portée de main, sinon -1.
    public static int lien_a_portee()
    {
        if (C_instance.en_instance) return -1;
        for (int k = 0; k < NB_LIENS; k++)
        {
            v3 p = lien_position(k);
            if (J.dist2d(J.archer.pos.x, J.archer.pos.z, p.x, p.z) < PORTEE_LIEN) return k;
        }
        return -1;
    }

    // l'indice de la pierre de lien, proche de l'Archer, touchée par un rayon, sinon -1.
    public static int lien_vise(v3 o, v3 d)
    {
        if (C_instance.en_instance) return -1;
        for (int k = 0; k < NB_LIENS; k++)
        {
            v3 p = lien_position(k);
            if (J.dist2d(J.archer.pos.x, J.archer.pos.z, p.x, p.z) > 4.0f + 1.2f) continue;
            for (float t = 0; t < 30; t += 0.1f)
            {
                v3 v = J.sub3(J.add3(o, J.mul3(d, t)), p);
                if (J.sqrtf_(v.x * v.x + v.z * v.z) < 0.6f && v.y > 0 && v.y < 2.6f) return k;
            }
        }
        return -1;
    }

    /// <summary>
    /// Stones more than 220 from the camera are skipped. Within 80, shards orbit the stone, six
    /// gold ones for the bound stone and three blue ones otherwise. Within 50, a light is added
    /// while fewer than 12 scene lights are in use; each one uses up a slot that later drawers
    /// cannot reuse this frame.
    /// </summary>
    public static void liens_dessiner()
    {
        if (m_menhir == null || C_instance.en_instance) return;
        float t = (float)J.temps_jeu;
        v3 blanc = J.RVB(1, 1, 1);
        int k;
        for (k = 0; k < NB_LIENS; k++)
        {
            v3 p = lien_position(k);
            float dc = J.dist2d(J.scene.cam_pos.x, J.scene.cam_pos.z, p.x, p.z);
            if (dc > 220f) continue;
            UnityEngine.Matrix4x4 baseM = J.m4_mul(J.m4_translation(p), J.m4_rot_y(lien_rotation(k)));
            J.dessiner(m_socle, mt_pierre, J.m4_mul(baseM, J.m4_translation(J.V3(0, -0.05f, 0))), J.RVB(0.85f, 0.85f, 0.85f));
            J.dessiner(m_menhir, mt_pierre, J.m4_mul(baseM, J.m4_translation(J.V3(0, 1.0f, 0))), blanc);
            bool dorure = k == lien_choisi;
            // Glow swings between 0.6 and 1.0, and the phase offset k keeps neighbouring stones
            // out of step.
            dessiner_rune(baseM, dorure ? mt_rune_or : mt_rune, 0.8f + 0.2f * J.sinf_(t * 1.7f + k));
            if (dc < 80f)
            {
                int nb = dorure ? 6 : 3;
                for (int i = 0; i < nb; i++)
                {
                    float a = t * (dorure ? 0.9f : 0.6f) + i * 2 * J.PI / nb;
                    float hh = 0.6f + 0.9f * (0.5f + 0.5f * J.sinf_(t * 0.8f + i * 1.3f));
                    J.dessiner(m_eclat, dorure ? mt_eclat_or : mt_eclat,
                        J.m4_trs(J.add3(p, J.V3(J.cosf_(a) * 0.95f, hh, J.sinf_(a) * 0.95f)),
                                 J.V3(0, -a, 0), J.V3(1, 1, 1)), blanc);
                }
                if (J.scene.nb_feux < 12 && dc < 50f)
                {
                    ref Lumiere l = ref J.scene.feux[J.scene.nb_feux++];
                    l.pos = J.add3(p, J.V3(J.sinf_(lien_rotation(k)) * 0.8f, 1.4f, J.cosf_(lien_rotation(k)) * 0.8f));
                    l.col = dorure ? J.mul3(J.RVB(1.0f, 0.7f, 0.25f), 1.6f + 0.3f * J.sinf_(t * 1.7f))
                                   : J.mul3(J.RVB(0.35f, 0.6f, 1.0f), 1.1f + 0.2f * J.sinf_(t * 1.7f + k));
                    l.portee = 7.0f;
                }
            }
        }
        if (incantation_en_cours())   // des éclats tournent autour de l'Archer
        {
            // Progress q runs from 0 to 1. As it rises, the ten shards around the Archer spin
            // faster, climb faster and tighten from radius 0.9 to 0.65, and the light brightens
            // and widens.
            float q = J.clampf(incante_t / INCANTATION, 0, 1);
            for (int i = 0; i < 10; i++)
            {
                float a = t * (2.0f + 4.0f * q) + i * 2 * J.PI / 10;
                // Wraps the height into [0, 2.4); for example, hh=5 gives 5 − 2×2.4 = 0.2.
                float hh = t * (0.8f + q) + i * 0.23f; hh -= J.floorf_(hh / 2.4f) * 2.4f;
                float rr = 0.9f - 0.25f * q;
                // Gold shards signal a cast toward Camelot, and blue ones a cast toward a stone.
                J.dessiner(m_eclat, incante < 0 ? mt_eclat_or : mt_eclat,
                    J.m4_trs(J.add3(J.archer.pos, J.V3(J.cosf_(a) * rr, hh, J.sinf_(a) * rr)),
                             J.V3(0, -a, 0), J.V3(1, 1, 1)), blanc);
            }
            if (J.scene.nb_feux < 12)
            {
                ref Lumiere l = ref J.scene.feux[J.scene.nb_feux++];
                l.pos = J.add3(J.archer.pos, J.V3(0, 1.3f, 0));
                l.col = J.mul3(J.RVB(0.45f, 0.65f, 1.0f), 0.8f + 2.4f * q);
                l.portee = 6.0f + 3.0f * q;
            }
        }
    }

    // les noms des pierres de lien, dessinés par-dessus l'image.
    public static void liens_etiquettes()
    {
        for (int k = 0; k < NB_LIENS; k++)
        {
            v3 p = lien_position(k);
            if (J.dist2d(p.x, p.z, J.archer.pos.x, J.archer.pos.z) > 30f) continue;
            bool lie = k == lien_choisi;
            C_hud.etiquette_monde(J.add3(p, J.V3(0, 2.75f, 0)),
                J.fmt("Pierre de lien\n%s", LIENS[k].nom), 0.13f,
                lie ? J.C4(1, 0.82f, 0.35f, 1) : J.C4(0.65f, 0.82f, 1, 1), 0);
        }
    }

    /// <summary>
    /// Sizes are scaled from a 1080-pixel-high screen, so es=2 at 2160 gives a 760-wide bar. The
    /// bar is centred horizontally, 250·es above the bottom, and filled in proportion to q, with
    /// the remaining seconds printed over it.
    /// </summary>
    public static void liens_hud()
    {
        if (!incantation_en_cours()) return;
        float es = J.plat.hauteur / 1080f;
        float lb = 380 * es, hb = 22 * es;
        float bx = (J.plat.largeur - lb) / 2;
        float by = J.plat.hauteur - 250 * es;
        float q = J.clampf(incante_t / INCANTATION, 0, 1);
        J.ui_cadre(bx - 3 * es, by - 3 * es, lb + 6 * es, hb + 6 * es, J.C4(0.04f, 0.05f, 0.08f, 0.88f), J.C4(0.83f, 0.68f, 0.24f, 0.85f), J.maxf(1, 2 * es));
        J.ui_rect(bx, by, lb * q, hb, incante < 0 ? J.C4(0.85f, 0.65f, 0.2f, 0.95f) : J.C4(0.35f, 0.55f, 0.95f, 0.95f));
        J.ui_texte_centre(bx + lb / 2, by + 1 * es,
            J.fmt("Pierre de rappel  ·  %s  ·  %.1f s", incante < 0 ? "Camelot" : LIENS[incante].nom, INCANTATION - incante_t), 15 * es, J.C4(1, 1, 1, 1), 0);
    }

    // =====================================================================
    // sauvegarde
    // =====================================================================
    public static void liens_ecrire(StringBuilder t)
    {
        // Writes two CRLF-terminated key/value lines; the cooldown is truncated to whole seconds.
        t.Append(J.fmt("lien_rappel %d\r\nrappel_recharge %d\r\n", lien_choisi, (int)rappel_recharge));
    }

    // une sauvegarde dont le sac n'a pas de pierre de rappel en reçoit une.
    public static void liens_restaurer(string t)
    {
        // Cancels any running cast. A null t restores defaults and grants no stone. An
        // out-of-range saved bind becomes -1, and the saved cooldown is clamped to [0,
        // RAPPEL_RECHARGE].
        incante = -2;
        lien_choisi = t != null ? C_sauvegarde.sauvegarde_valeur(t, "lien_rappel", -1) : -1;
        if (lien_choisi < -1 || lien_choisi >= NB_LIENS) lien_choisi = -1;
        rappel_recharge = t != null ? J.clampf(C_sauvegarde.sauvegarde_valeur(t, "rappel_recharge", 0), 0, RAPPEL_RECHARGE) : 0;
        // A stone is granted only when the bag holds none and the add succeeds; only then is it
        // placed on the action bar and announced.
        if (t != null && C_objets.inventaire_compter((int)E.OBJ_PIERRE_RAPPEL) == 0 && C_objets.inventaire_ajouter((int)E.OBJ_PIERRE_RAPPEL))
        {
            C_barre.barre_ajouter_objet((int)E.OBJ_PIERRE_RAPPEL);
            C_hud.hud_annoncer("Merlin vous a confié une pierre de rappel.\nElle est dans votre sac.", 4.0f);
        }
    }
}

// Les objets que nomment les liens : la pierre de rappel (C_objets.OBJ_PIERRE_RAPPEL).
public enum E { OBJ_PIERRE_RAPPEL = 168 }
