/*
 * Runs the Lady of the Lake NPC. dame_init builds her model once, and dame_maj and dame_dessiner
 * animate and draw her each frame. She offers a chain of three quests, one at a time and in array
 * order. Progress is held in three shared statics: index_q, etat and compte. dame_maj recounts
 * inventory for collection quests, and dame_ennemi_abattu counts kills for hunt quests; both
 * refresh the HUD tracker through maj_suivi. Dialogue buttons in dame_parler call accepter or
 * rendre, and rendre moves to the next quest and reopens the dialogue. dame_etat and
 * dame_restaurer save and reload the three progress values.
 */
using static J;
using static C_hud;
using static C_objets;
using static C_son;
using static C_archer;
using static C_journal;
using static C_pnj;
using static C_silhouette;

public static class C_dame
{
    const string NOM = "Viviane, la Dame du Lac";
    const float PORTEE = 6f;
    /// <summary>
    /// Quest state codes. accepter moves DISPONIBLE to EN_COURS, reaching the objective moves
    /// EN_COURS to A_RENDRE, and rendre moves back to DISPONIBLE for the next quest or to RENDUE
    /// after the last one.
    /// </summary>
    const int D_INDISPONIBLE = -1, D_DISPONIBLE = 0, D_EN_COURS = 1,
              D_A_RENDRE = 2, D_RENDUE = 3;

    static int tete, corps;
    static v3 position;
    static float rotation;
    static float temps;

    /// <summary>
    /// Shared seed passed by ref to hasard_u32, so every hasard call draws from one common sequence
    /// that starts from the same value on each run.
    /// </summary>
    static uint graine_globale = 12345u;
    static Modele mo = new Modele();
    static Visage visage = new Visage();

    //  Clignement des yeux                                                      
    static float clignement = 1.2f, cligne_t = -1f;

    static float hasard()
    {
        // Keeps the low 24 bits (0 to 16777215) and divides by 2^24, giving a value in [0, 1). A
        // float holds 24 significant bits, so the division is exact; the largest result is
        // 16777215/16777216, about 0.99999994.
        return (float)(hasard_u32(ref graine_globale) & 16777215u) / 16777216f;
    }
    static float hasard_entre(float a, float b)
    {
        // Maps the [0, 1) draw linearly onto [a, b). For example, a=2, b=4 with a draw of 0.25
        // gives 2.5.
        return a + (b - a) * hasard();
    }
    /// <summary>
    /// Builds a colour with spots (scale 12, strength 0.12), then applies pattern number motif at
    /// scale ech.
    /// </summary>
    static Materiau M(float r, float g, float b, int motif, float ech)
    {
        return mat_motif(mat_tache(RVB(r, g, b), 12f, 0.12f, true), motif, ech);
    }
    
    //  Les quêtes. « collecte » compte les objets dans l'inventaire ; « cible » 
    //   verrouille sur une espèce ennemie.                                      
    // ---------------------------------------------------------------------------
    public class QueteDame
    {
        public string titre, libelle;
        public int objectif, xp, objet, collecte;
        public string offre, cours, fin, lieu;
        public int niveau;       // niveau min pour démarrer (0 = aucun)
        public int cible;        // -2 un chef, -1 aucune (collecte), >=0 espèce visée

        /// <summary>
        /// Lets a QueteDame be used directly in a condition as a null test.
        /// </summary>
        public static implicit operator bool(QueteDame x)
        {
            return x != null;
        }
        public QueteDame()
        {
        }
        public QueteDame(string p_titre = null, string p_libelle = null, int p_objectif = 0,
                         int p_xp = 0, int p_objet = 0, int p_collecte = 0,
                         string p_offre = null, string p_cours = null, string p_fin = null,
                         string p_lieu = null, int p_niveau = 0, int p_cible = 0)
        {
            if (p_titre != null) titre = p_titre;
            if (p_libelle != null) libelle = p_libelle;
            objectif = p_objectif;
            xp = p_xp;
            objet = p_objet;
            collecte = p_collecte;
            if (p_offre != null) offre = p_offre;
            if (p_cours != null) cours = p_cours;
            if (p_fin != null) fin = p_fin;
            if (p_lieu != null) lieu = p_lieu;
            niveau = p_niveau;
            cible = p_cible;
        }
        public QueteDame Clone()
        {
            // Shallow copy. Every field is an int or an immutable string, so the copy shares
            // nothing that can change.
            return (QueteDame)MemberwiseClone();
        }
    }

    const int NBQ = 3;
    /// <summary>
    /// Quests are given in this order, and index_q walks through them. The first targets any chief
    /// (cible -2). The second collects 10 of item 11 (cible -1). The third targets one species and
    /// needs level 10. The second quest's cours text takes the remaining count and a plural suffix,
    /// filled in by dame_parler.
    /// </summary>
    static readonly QueteDame[] QUETES = new[] {
        new QueteDame{
            titre = "Le chef des pillards", libelle = "Grognard abattu", objectif = 1,
            xp = 900, objet = 32, collecte = 0, niveau = 1, cible = -2,
            offre = "Archer… le lac m'a parlé de toi. Sire Keu a chassé les " +
                    "pillards, mais leur chef, Grognard, est revenu au camp. Tant " +
                    "qu'il vivra, les gobelins reviendront.\n\n" +
                    "Abats-le. Il est fort et rusé : prépare des potions, et pose tes pièges.",
            cours = "Grognard vit toujours, archer. Son camp est derrière le cercle de pierres.",
            fin = "Le chef est tombé. Les eaux du lac sont apaisées. Prends ces " +
                  "gantelets, tissés d'argent par mes fées.",
            lieu = "Camp gobelin : derrière le cercle de pierres" },
        new QueteDame{
            titre = "Les larmes du lac", libelle = "Cuirs de sanglier", objectif = 10,
            xp = 700, objet = 33, collecte = 11, niveau = 1, cible = -1,
            offre = "Les sangliers de la forêt ont piétiné les rives. Rapporte-moi " +
                    "dix cuirs de sanglier : j'en ferai des outres pour les fées qui " +
                    "soignent les blessés de Camelot.",
            cours = "Il me faut encore %d cuir%s de sanglier, archer.",
            fin = "Dix cuirs, bien épais ! Les fées te remercient. Garde cette " +
                  "larme : elle te protégera.",
            lieu = "Sangliers de la forêt, puis retour au lac" },
        new QueteDame{
            titre = "Le Val sans Retour", libelle = "Bréhus vaincu", objectif = 1,
            xp = 5000, objet = 53, collecte = 0, niveau = 10, cible = C_ennemis.BREHUS,
            offre = "Écoute-moi bien, archer. Sous la falaise de la lande s'ouvrent " +
                    "les catacombes du Val sans Retour. Ma sœur Morgane y a enfermé " +
                    "jadis les chevaliers félons… et leur maître, Bréhus sans Pitié, " +
                    "s'est relevé d'entre les morts.\n\n" +
                    "Traverse le labyrinthe, franchis l'ossuaire et abats Bréhus dans " +
                    "sa crypte. Méfie-toi de sa charge, et des dalles qui tombent quand " +
                    "il appelle la colère de la pierre.",
            cours = "Bréhus attend encore dans sa crypte, au fond des catacombes.",
            fin = "Bréhus n'est plus. Le Val se tait enfin. Cet anneau, je l'ai " +
                  "repris à Morgane il y a bien longtemps : il est à toi.",
            lieu = "Catacombes du Val sans Retour : la caverne de la lande, au nord" }
    };
    // etat : -1 pas de quête dispo, 0 disponible, 1 en cours, 2 à rendre, 3 terminée
    static int etat = D_DISPONIBLE, index_q = 0, compte = 0;
    /// <summary>
    /// Last text built by dame_parler for the dialogue box. It is rebuilt on every call.
    /// </summary>
    static string dame_parler_texte = "";

    /// <summary>Prépare la dame sur l'île (pnj_placer ne gère que les humains).</summary>
    public static void dame_init(v3 pos, float rot)
    {
        // Position and yaw are kept for drawing, head tracking, range tests, the light and the
        // labels.
        position = pos;
        rotation = rot;
        // Robe bleue et blanche : une dame du lac, douce, encapuchonnée
        Materiau robe = M(0.82f, 0.90f, 0.98f, 1, 8f);
        Materiau cape = M(0.55f, 0.75f, 0.95f, 5, 10f);
        robe.emission = RVB(0.04f, 0.06f, 0.09f); // douce lueur d'eau
        Materiau ceinture = mat_motif(mat_uni(RVB(0.85f, 0.88f, 0.92f)),
                                      3, 12f);
        ceinture.brillant = true;
        cape.double_face = true;
        cape.souple = true;
        cape.souple_haut = 0f;
        cape.souple_long = 1.4f;

        // The root pivot has no parent (-1), and the body hangs under it, so dame_maj can bob the
        // body without moving the model's origin.
        int racine = mo_pivot(mo, -1, V3(0, 0, 0));
        corps = mo_pivot(mo, racine, V3(0, 0, 0));

        //  Silhouette féminine, grâcile.                                        
        // ------------------------------------------------------------------
        var sil = new Silhouette();
        sil.femme = 1f;
        sil.peau = RVB(0.95f, 0.82f, 0.75f);
        sil.poil = RVB(0.88f, 0.82f, 0.62f);
        sil.iris = RVB(0.30f, 0.58f, 0.92f);
        sil.cheveux_long = 0.24f;   // longs cheveux blonds
        sil.robe = robe;
        sil.ceinture = ceinture;
        sil.cape = cape;
        sil.cape_longueur = 1.50f;
        sil.ampleur = 0.10f;        // robe ample
        sil.manche_evasee = 0.045f;
        sil.epaule = new[] { V3(-0.20f, 0, +0.25f), V3(-0.20f, 0, -0.25f) };
        sil.coude = new[] { V3(-1.00f, 0, +0.30f), V3(-1.00f, 0, -0.30f) };
        sil.serre = new[] { 0.15f, 0.15f };
        sil.tourne = new[] { +0.30f, -0.30f };
        var nd = new SilhouetteNoeuds();
        // mo_silhouette fills nd with node indices. The head node and the face are kept because
        // dame_maj turns the head and drives the blinks.
        mo_silhouette(mo, corps, sil, nd);
        tete = nd.tete;
        visage = nd.visage;
        // Gives the hair material a small drift on x and z.
        N(mo, nd.cheveux).mat.flottement = V3(0.004f, 0, 0.003f);

        // Capuche posée sur sa chevelure
        mo_piece(mo, tete, envoyer(c_calotte(0.102f, 0.130f, 0.112f, 1.12f, 1.22f, 32)),
                 ceinture, V3(0, +0.01f, -0.004f));
        // Diadème : un saphir au front
        Materiau saphir = mat_simple(RVB(0.3f, 0.7f, 1f));
        saphir.brillant = true;
        saphir.emission = RVB(0.10f, 0.25f, 0.45f);
        mo_piece(mo, tete, envoyer(c_ellipsoide(0.009f, 0.012f, 0.005f, 12)),
                 nouveau_mat(saphir), V3(0, +0.06f, +0.104f));
    }

    public static v3 dame_position() { return position; }

    static bool disponible()
    {
        int index_keu = 0, etat_keu = 0, abattus_keu = 0;
        pnj_etat(ref index_keu, ref etat_keu, ref abattus_keu);
        // The lady is available only once pnj_etat reports an index of at least 1 with state 3.
        // Every dialogue, marker and kill count checks this first.
        return index_keu >= 1 && etat_keu == 3;
    }

    /// <summary>Il reste une quête à donner et l'archer a le niveau pour l'entamer.</summary>
    static bool niveau_ok()
    {
        // index_q < NBQ is tested first, so QUETES is never indexed past its end once all quests
        // are done.
        return index_q < NBQ && archer.niveau >= QUETES[index_q].niveau;
    }
    public static bool dame_a_quete()
    {
        // True when there is something to act on: an untaken quest the archer is levelled for, or
        // a finished one to hand in. This drives the gold marker.
        return disponible() && index_q < NBQ &&
               ((etat == D_DISPONIBLE && niveau_ok()) || etat == D_A_RENDRE);
    }
    public static int dame_quete_courante()
    {
        // Returns -1 unless a quest is taken and not yet handed in.
        return (etat == D_EN_COURS || etat == D_A_RENDRE) ? index_q : -1;
    }

    static void maj_suivi()
    {
        // The tracker only shows a taken quest. In any other state the HUD slot is left as it is.
        if (etat != D_EN_COURS && etat != D_A_RENDRE) return;
        QueteDame q = QUETES[index_q];
        string[] lignes = new string[2];
        // The count is capped at the objective. For example, holding 12 hides in the 10-hide quest
        // shows "10 / 10".
        lignes[0] = fmt("%s : %d / %d", q.libelle, MIN(compte, q.objectif), q.objectif);
        if (etat == D_A_RENDRE)
        {
            lignes[1] = "Retournez voir la Dame du Lac, sur la rive";
            hud_maj_quete(1, q.titre, lignes, 2, true);
        }
        else
        {
            lignes[1] = q.lieu;
            hud_maj_quete(1, q.titre, lignes, 2, false);
        }
        // The map target is the lady herself when handing in. Otherwise it is where enemies live:
        // the chief quest maps to goblins, the collection quest to boars, and any other quest to
        // its target species.
        hud_quete_details(1, NOM, q.offre, (etat == D_A_RENDRE) ? position : lieu_espece(q.cible == -2 ? C_ennemis.GOBELIN : (q.cible == -1 ? C_ennemis.SANGLIER : q.cible)));
    }

    public static void dame_maj(float dt)
    {
        temps += dt;
        v3 vers_archer = sub3(archer.pos, position);
        float cap = 0f;
        if (len3(vers_archer) < 12f)
        {
            // Repère local de la dame
            float c = cosf_(-rotation), s = sinf_(-rotation);
            // Rotates the offset to the archer by -rotation into her local frame, so atan2(x, z)
            // gives the archer's bearing relative to her facing.
            float x = c * vers_archer.x + s * vers_archer.z;
            float z = -s * vers_archer.x + c * vers_archer.z;
            // The head turns at most 0.8 rad either way. Beyond 12 units cap stays 0, so the head
            // eases back to facing forward.
            cap = clampf(atan2f_(x, z), -0.8f, 0.8f);
        }
        Noeud n = N(mo, tete);
        // Eases toward cap by dt*2.5 of the gap, capped at 1. At 60 frames per second that is
        // about 4% per frame, so the turn settles over a second or so.
        n.rot.y = lerp_angle(n.rot.y, cap, minf(1f, dt * 2.5f));
        n.rot.z = sinf_(temps * 0.4f) * 0.05f;
        // The body floats at 0.04 ± 0.03 on a slow sine.
        N(mo, corps).pos.y = 0.04f + sinf_(temps * 1.1f) * 0.03f;

        //  Ses yeux clignent régulièrement (immobiles entre deux battements)    
        // ------------------------------------------------------------------
        clignement -= dt;
        // A new blink starts only when the countdown has run out and no blink is in progress
        // (cligne_t < 0). The next gap is 2.8 to 5.3 seconds, varied by a sine of elapsed time.
        if (clignement <= 0f && cligne_t < 0f)
        {
            cligne_t = 0f;
            clignement = 2.8f + 2.5f * (0.5f + 0.5f * sinf_(temps * 3.3f));
        }
        float fermeture = 0f;
        if (cligne_t >= 0f)
        {
            cligne_t += dt;
            // Over 0.18 s the lid closes and reopens along half a sine. For example, at cligne_t =
            // 0.09 the closure is sin(π/2) = 1, fully shut. After 0.18 s cligne_t returns to -1,
            // meaning no blink is running.
            fermeture = sinf_(PI * minf(cligne_t / .18f, 1f));
            if (cligne_t > .18f) cligne_t = -1f;
        }
        visage_cligner(mo, visage, fermeture);

        // Collection quests are recounted from the inventory every frame. If items are dropped the
        // state can fall back from A_RENDRE to EN_COURS, but the announcement plays only on the
        // way up.
        if (index_q < NBQ && QUETES[index_q].collecte != 0)
        {
            if (etat == D_EN_COURS || etat == D_A_RENDRE) // EN COURS ou A SIGNALER
            {
                int nb = inventaire_compter(QUETES[index_q].collecte);
                int e = nb >= QUETES[index_q].objectif ? D_A_RENDRE:D_EN_COURS;
                // The HUD is refreshed only when the count or the state changes, not every frame.
                if (nb != compte || e != etat)
                {
                    if (e == D_A_RENDRE && etat == D_EN_COURS)
                    {
                        hud_annoncer("Objectif accompli !\nRetournez voir la Dame du Lac.", 3);
                        son_interface(14, 0.8f);
                    }
                    compte = nb;
                    etat = e;
                    maj_suivi();
                }
            }
        }
    }

    public static void dame_dessiner()
    {
        // World transform is translation times yaw rotation, so the model turns about its own
        // origin before being placed.
        mo_calculer(mo, m4_mul(m4_translation(position), m4_rot_y(rotation)));
        mo_dessiner(mo, null, null);
        // Adds a pulsing blue light only if the scene light array has room (fewer than 12) and the
        // camera is within 40 units. Its brightness varies between 0.9 and 1.1 times the base
        // colour.
        if (scene.nb_feux < 12 && len3(sub3(scene.cam_pos, position)) < 40f)
        {
            ref Lumiere feu = ref scene.feux[scene.nb_feux++];
            feu.pos = add3(position, V3(0, 1.4f, 0.5f));
            feu.col = mul3(RVB(0.35f, 0.60f, 1f), 0.9f + 0.2f * sinf_(temps * 2f));
            feu.portee = 5.0f;
        }
    }

    public static void dame_etiquettes()
    {
        if (dame_a_quete())
        {
            Coul4 c = (etat == D_A_RENDRE) ? C4(1, .82f, .15f, 1f) : C4(1, 0.82f, 0.15f, 1f);
            etiquette_monde(add3(position, V3(0, 2.42f + sinf_(temps * 2.5f) * 0.06f, 0)),
                            etat == D_DISPONIBLE ? "!" : "?", 0.64f, c, 1);
        }
        else if (disponible() && etat == D_EN_COURS)
        {
            etiquette_monde(add3(position, V3(0, 2.42f, 0)), "?", 0.64f, C4(0.65f, 0.65f, 0.62f, 1f), 1);
        }
        etiquette_monde(add3(position, V3(0, 2.15f, 0)), "Viviane\nDame du Lac", 0.144f, C4(0.6f, 0.85f, 1f, 1f), 0);
    }

    public static bool dame_a_portee()
    {
        // Talking is allowed within PORTEE (6 units), measured in full 3D distance.
        return len3(sub3(archer.pos, position)) < PORTEE;
    }
    public static bool dame_vise_par(v3 o, v3 d)
    {
        // Un rayon touche la dame s'il passe dans la colonne qui l'enveloppe.
        for (float t = 0; t < 30f; t += 0.1f)
        {
            v3 s = sub3(add3(o, mul3(d, t)), position);
            float r = sqrtf_(s.x * s.x + s.z * s.z);
            // The hit volume is a vertical cylinder of radius 0.5, from just above her feet up to
            // 2.4 units.
            if (r < 0.5f && s.y > 0 && s.y < 2.4f) return true;
        }
        return false;
    }

    static void accepter()
    {
        // For collection quests, items already held count at once. The quest can therefore go
        // straight to A_RENDRE on acceptance.
        etat = D_EN_COURS;
        compte = QUETES[index_q].collecte != 0 ? inventaire_compter(QUETES[index_q].collecte) : 0;
        if (QUETES[index_q].collecte != 0 && compte >= QUETES[index_q].objectif)
            etat = D_A_RENDRE;
        maj_suivi();
        hud_annoncer(fmt("Nouvelle quête : %s", QUETES[index_q].titre), 2.5f);
        son_interface(14, 0.6f);
    }
    static void rendre()
    {
        QueteDame q = QUETES[index_q];
        if (q.collecte != 0)
        {
            // Removes the required items when handing in. If that fails, the quest reverts to in
            // progress and no reward is given.
            bool les_a = inventaire_retirer_objets(q.collecte, q.objectif);
            if (!les_a)
            {
                hud_annoncer("Il vous manque des objets.", 1.6f);
                etat = D_EN_COURS;
                maj_suivi();
                return;
            }
        }
        hud_cacher_quete(1);
        hud_annoncer(fmt("Quête terminée : %s", q.titre), 3);
        son_interface(14, 1);
        archer_gagner_xp(q.xp);
        objet_recu(q.objet, "quête de la Dame du Lac");
        // Moves to the next quest and immediately reopens the dialogue with its offer. After the
        // last quest the state becomes RENDUE.
        ++index_q;
        etat = D_DISPONIBLE; compte = 0;
        if (index_q < NBQ) { dame_parler(); return; }
        etat = D_RENDUE; //  c'était la dernière quête de la suite
    }

    public static void dame_parler()
    {
        // Before the availability gate is met, only a fixed message is shown.
        if (!disponible())
        {
            var boutons = new[] { new Bouton("Fermer", null) };
            hud_dialogue(NOM, "Les eaux me disent que tu es encore jeune dans " +
                         "Brocéliande, archer. Aide d'abord Sire Keu, devant la " +
                         "vieille tour ; ensuite, reviens me voir.", boutons, 1);
            return;
        }
        // All quests are done, so only a closing line remains.
        if (index_q >= NBQ)
        {
            var boutons = new[] { new Bouton("Fermer", null) };
            hud_dialogue(NOM, "Ton cœur est droit, archer. Un jour, le roi viendra " +
                         "chercher l'épée dans le roc… et tu seras à ses côtés.", boutons, 1);
            return;
        }
        QueteDame q = QUETES[index_q];
        switch (etat)
        {
            case D_DISPONIBLE:
                // An untaken quest above the archer's level gets a refusal naming the required
                // level and pointing to other NPCs.
                if (!niveau_ok())
                {
                    dame_parler_texte = fmt("Une autre épreuve t'attend, archer, " +
                        "mais tu n'es pas encore prêt. Reviens me voir quand tu auras " +
                        "atteint le niveau %d.\n\n" +
                        "En attendant, d'autres ont besoin d'un bon archer : Sire " +
                        "Dodinel chasse les loups au sud-ouest, Sire Yvain guette les " +
                        "brigands à l'est du lac, et Blaise l'ermite veille sur la " +
                        "lande, au nord.", QUETES[index_q].niveau);
                    Bouton[] boutons = new[] { new Bouton("Fermer", null) };
                    hud_dialogue(NOM, dame_parler_texte, boutons, 1);
                    break;
                }
                dame_parler_texte = fmt("%s\n\nRécompense : %d points d'expérience " +
                    "et %s", q.offre, xp_gagne(q.xp), objet(q.objet).nom);
                Bouton[] dame_parler_boutons = new[]{
                    new Bouton("Accepter", accepter),
                    new Bouton("Refuser", null) };
                hud_dialogue(NOM, dame_parler_texte, dame_parler_boutons, 2);
                break;
            case D_EN_COURS: // EN COURS
                // Remaining count, never below 0. For example, 7 of 10 gives "3 cuirs"; 1 left
                // drops the "s".
                int encore = q.objectif - MIN(compte, q.objectif);
                dame_parler_texte = fmt(q.cours, encore, encore > 1 ? "s" : "");
                Bouton[] desc = new[]{ new Bouton("Fermer", null) };
                hud_dialogue(NOM, dame_parler_texte, desc, 1);
                break;
            // Covers A_RENDRE. The only button calls rendre, which pays the reward.
            default: // A SIGNALER
                dame_parler_texte = fmt("%s\n\nRécompense : %d points d'expérience " +
                    "et %s", q.fin, xp_gagne(q.xp), objet(q.objet).nom);
                Bouton[] dame_desc_boutons = new[]{
                    new Bouton("Terminer la quête", rendre) };
                hud_dialogue(NOM, dame_parler_texte, dame_desc_boutons, 1);
                break;
        }
    }

    public static void dame_ennemi_abattu(Ennemi e)
    {
        // Kills count only while a quest is in progress and the lady is available.
        if (!disponible() || index_q >= NBQ || etat != D_EN_COURS) return;
        QueteDame q = QUETES[index_q];
        // The chief quest accepts any enemy with chef == 1. Species quests need a matching species
        // that is not summoned. Collection quests (cible -1) never count kills.
        if (q.cible == -2 ? e.chef != 1 :
            (q.cible < 0 || e.espece != q.cible || e.invoque)) return;
        ++compte;
        if (compte >= q.objectif)
        {
            // Clamped so that a saved count never exceeds the objective.
            compte = q.objectif;
            etat = D_A_RENDRE;
            // The first quest has its own announcement; other quests get the generic one.
            hud_annoncer(index_q == 0 ? "Grognard est tombé !\nRetournez voir la " +
                         "Dame du Lac." : "Objectif accompli !\nRetournez voir la " +
                         "Dame du Lac.", 3);
            son_interface(14, 0.8f);
        }
        maj_suivi();
    }

    public static void dame_etat(ref int i, ref int e, ref int c)
    {
        // Exports the three progress values for saving. dame_restaurer takes them back.
        i = index_q; e = etat; c = compte;
    }
    public static void dame_restaurer(int i, int e, int c)
    {
        // index_q may equal NBQ, which means every quest is done. An index or state out of range
        // resets to the first quest, available. c itself is not checked.
        if (i < 0 || i > NBQ || e < 0 || e > D_RENDUE) { i = 0; e = D_DISPONIBLE; c = 0; }
        index_q = i; etat = e; compte = c;
        // Shows the tracker for a restored active quest; otherwise clears HUD slot 1.
        if(index_q < NBQ && (etat == D_EN_COURS || etat == D_A_RENDRE))
        {
            maj_suivi();
        }
        else
        {
            hud_cacher_quete(1);
        }
    }
}
