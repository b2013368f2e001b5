using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using static J;

/* ============================================================================
 *  C_donneurs.quetes.cs — les quêtes des figures du conte.
 *
 *  Chaque figure a une série de quêtes, proposées selon le niveau du joueur.
 *  Les récompenses sont les pièces de 161 à 412 de C_objets, selon le niveau
 *  de la quête (ou l'objet qu'elle indique).
 * ============================================================================ */
public static partial class C_donneurs
{
    /// <summary>
    /// The figure whose quest accepter() and rendre() act on, set by donneur_parler. A static int
    /// starts at 0, not -1.
    /// </summary>
    private static int parle_a;

    /* ---------------------------------------------------------------- récompenses */
    private static int recompense(QueteD q)
    {
        int niv = q.niveau;
        // Level tiers: 70+ gives 412, 60–69 gives 327, 50–59 gives 277, 40–49 gives 227, below 40
        // gives 161. Level 65 gives 327.
        int piece = niv >= 70 ? 412 : niv >= 60 ? 327 : niv >= 50 ? 277 : niv >= 40 ? 227 : 161;
        // Only when the quest names no object does the reward depend on level and class. classe 1
        // adds 1 and classe 2 adds 2. Level 55 with classe 2 gives 277 + 2 = 279, and level 39
        // gives 161 plus the offset.
        if (q.objet < 0) return piece + (J.archer.classe == 1 ? 1 : (J.archer.classe == 2 ? 2 : 0));
        return q.objet;
    }

    /* ---------------------------------------------------------------- accès */
    private static QueteD courante(int i)
    {
        // index equal to nbq means the whole series is delivered. Callers must handle null.
        if (D[i].index >= DEF[i].nbq) return null;/* terminée */
        return DEF[i].q[D[i].index];
    }
    private static bool niveau_ok(int i)     /* le joueur ne voit la quête que s'il y est arrivé */
    {
        QueteD q = courante(i);
        return q != null && !(J.archer.niveau < q.niveau);
    }
    /* receveur d'une quête : la figure elle-même, ou celle que la quête indique */
    private static int receveur(int i)
    {
        QueteD q = courante(i);
        // rendre_chez is one-based and 0 means the figure itself. rendre_chez 3 sends the player
        // to figure 2.
        return (q == null || q.rendre_chez == 0) ? i : q.rendre_chez - 1;
    }
    /* une quête réalisée que le joueur doit rendre à cette figure-ci */
    private static int a_rendre_ici(int j)
    {
        for (int i = 0; i < NB_DONNEURS; i++)
            if (courante(i) != null && D[i].etat == Q_A_RENDRE && receveur(i) == j) return i;
        return -1;
    }

    /* ---------------------------------------------------------------- l'API existante */
    public static bool donneur_a_quete(int i)    /* « ? » doré : une quête à donner, ou un compte rendu */
    {
        // A report owed here raises the marker even when the figure's own quest is out of level or
        // already taken.
        if (a_rendre_ici(i) >= 0) return true;   /* un compte rendu à entendre */
        return courante(i) != null && D[i].etat == Q_DISPONIBLE && niveau_ok(i);
    }

    /* le suivi dans la liste de quêtes (une ligne active, complétée une fois l'objectif atteint) */
    private static string maj_suivi_l0, maj_suivi_l1;
    private static void maj_suivi(int i)
    {
        QueteD q = courante(i);
        // HUD slots are offset by 2, so figure i uses slot 2 + i.
        if (q == null || (D[i].etat != Q_EN_COURS && D[i].etat != Q_A_RENDRE)) { C_hud.hud_cacher_quete(2 + i); return; }
        string[] d = new string[2];
        int rc = receveur(i);                                   /* chez qui il faut se rendre une fois fait */
        if (q.espece == -2) maj_suivi_l0 = tronquer(q.libelle, 999);  /* visite d'un lieu, remplie d'elle-même */
        else maj_suivi_l0 = tronquer(fmt("%s : %d / %d", q.libelle, MIN(D[i].compte, q.objectif), q.objectif), 999);
        d[0] = maj_suivi_l0;
        if (D[i].etat == Q_A_RENDRE) { maj_suivi_l1 = tronquer(rc == i ? fmt("Retournez voir %s, %s", DEF[rc].court, DEF[rc].ou) : fmt("Allez voir %s, %s", DEF[rc].court, DEF[rc].ou), 999); d[1] = maj_suivi_l1; C_hud.hud_maj_quete(2 + i, q.titre, d, 2, true); }  /* réalisée : il faut se rendre chez le receveur */
        else { d[1] = q.lieu; C_hud.hud_maj_quete(2 + i, q.titre, d, 2, false); }
        // The marker is the zone centre when zr > 0. Otherwise it is the species' place, and place
        // 4 is used for a negative espece.
        v3 marque = q.zr > 0 ? V3(q.zx, 0, q.zz) : C_journal.lieu_espece(q.espece >= 0 ? q.espece : 4);
        // Once the quest is done, the marker points at the receiver's position instead.
        C_hud.hud_quete_details(2 + i, DEF[i].nom, q.offre, D[i].etat == Q_A_RENDRE ? donneur_position(rc) : marque);
    }
    /* objectif atteint : on le dit au joueur, il rentre à l'endroit indiqué (ou chez la figure) */
    private static void objectif_atteint(int i)
    {
        int rc = receveur(i);
        C_hud.hud_annoncer(fmt(rc == i ? "Objectif accompli !\nRetournez voir %s."
                                       : "Objectif accompli !\nAllez voir %s.", DEF[rc].court), 3);
        C_son.son_interface(14, 0.8f);
    }
    /* un monstre vient de tomber : il peut avancer les quêtes en cours */
    public static void donneurs_ennemi_abattu(Ennemi e)
    {
        for (int i = 0; i < NB_DONNEURS; i++)
        {
            QueteD q = courante(i);
            // Collection quests count through donneurs_maj and visit quests need no kills, so both
            // are skipped here.
            if (q == null || D[i].etat != Q_EN_COURS || q.collecte != 0 || q.espece == -2) continue;
            bool cpte;
            // A boss quest counts only its own boss, and none of the elite, summoned or ally
            // filters apply. A negative espece matches any species.
            if (q.chef != 0) cpte = (e.chef == q.chef);
            else cpte = (q.espece < 0 || e.espece == q.espece) && !e.elite && !e.invoque && !e.allie;
            if (!cpte) continue;
            // Enemies in an instance, and bosses, bypass the zone check. Distance is horizontal
            // only.
            if (q.chef == 0 && q.zr > 0 && !e.instance && dist2d(e.pos.x, e.pos.z, q.zx, q.zz) > q.zr) continue;
            D[i].compte++;
            // compte is capped at objectif. Once the state leaves Q_EN_COURS, later kills are
            // ignored.
            if (D[i].compte >= q.objectif) { D[i].compte = q.objectif; D[i].etat = Q_A_RENDRE; objectif_atteint(i); }
            maj_suivi(i);
        }
    }

    /* ---------------------------------------------------------------- épreuves */
    /* accepter : la quête est prise. Si l'objet est déjà dans le sac, elle est réalisée d'emblée. */
    private static void accepter()
    {
        int i = parle_a; if (i < 0) return;
        QueteD q = courante(i);
        D[i].etat = Q_EN_COURS;
        // A collection count starts from what is already carried, so accepting with enough items
        // completes the quest at once.
        D[i].compte = (q.collecte != 0) ? C_objets.inventaire_compter(q.collecte) : 0;
        if (q.collecte != 0 && D[i].compte >= q.objectif) D[i].etat = Q_A_RENDRE;
        // A visit quest is done on acceptance, with compte set to 1 so the count reads as met.
        if (q.espece == -2) { D[i].etat = Q_A_RENDRE; D[i].compte = 1; }     /* « allez voir » : le lieu suffit */
        maj_suivi(i);
        C_hud.hud_annoncer("Nouvelle quête : " + q.titre, 2.5f);
        C_son.son_interface(14, 0.6f);
    }
    /* rendre : on retire l'objet, on donne l'expérience et la récompense, et la quête suivante s'offre. */
    private static void rendre()
    {
        int i = parle_a; if (i < 0) return;
        QueteD q = courante(i);
        // If the items are gone since completion, the quest falls back to in progress before any
        // experience or reward is given.
        if (q.collecte != 0 && !C_objets.inventaire_retirer_objets(q.collecte, q.objectif))
        { C_hud.hud_annoncer("Il vous manque des objets.", 1.6f); D[i].etat = Q_EN_COURS; maj_suivi(i); return; }
        C_hud.hud_cacher_quete(2 + i);   /* la quête va s'achever */
        C_hud.hud_annoncer("Quête terminée : " + q.titre, 3);
        C_son.son_interface(14, 1.0f);
        C_archer.archer_gagner_xp(q.xp);
        C_objets.objet_recu(recompense(q), fmt("quête de %s", DEF[i].court));
        // The receiver and the reward must be read before index++, because courante() then returns
        // the next quest. Reading them afterwards would send the player to the next quest's
        // receiver and pay the wrong reward.
        int rc = receveur(i);
        D[i].index++;
        D[i].etat = (D[i].index < DEF[i].nbq) ? Q_DISPONIBLE : Q_RENDUE;          /* 3 : plus de quête à venir */
        D[i].compte = 0;
        if (D[i].index >= DEF[i].nbq) D[i].etat = Q_RENDUE;
        // The conversation continues: the same figure offers its next quest, or the receiver's
        // report dialogue opens if it has one.
        if (rc == i && D[i].index < DEF[i].nbq) donneur_parler(i);       /* la suivante, la série se fait sur place */
        else if (rc != i && donneur_a_quete(rc))
        { donneur_parler(rc); }                                          /* le compte rendu chez le receveur */
    }

    /* ---------------------------------------------------------------- dialogue */
    /* états : 0 propose · 1 en cours · 2 réalisée (à rendre ici, ou chez qui il faut se rendre) · 3 toutes dites. */
    /* le texte du dialogue doit rester vivant tant que la fenêtre est ouverte */
    private static string donneur_parler_texte;
    public static void donneur_parler(int i)
    {
        int a_rendre = a_rendre_ici(i);
        // A report owed here for another figure's quest takes priority over this figure's own
        // dialogue. parle_a becomes the quest's owner, not i, so rendre() advances the owner's
        // series. When a_rendre equals i, the normal path below handles it.
        if (a_rendre >= 0 && a_rendre != i)
        {
            /* une quête d'une autre figure se rend ici */
            QueteD qf = courante(a_rendre);
            parle_a = a_rendre;
            donneur_parler_texte = qf.fin + fmt("\n\nRécompense : %d points d'expérience et %s", J.xp_gagne(qf.xp), C_objets.objet(recompense(qf)).nom);
            Bouton[] br = { new Bouton("Terminer la quête", () => rendre()) };
            C_hud.hud_dialogue(DEF[i].nom, donneur_parler_texte, br, 1); return;
        }
        parle_a = i;
        DefDonneur d = DEF[i];
        QueteD q = courante(i);
        if (q == null)                                /* plus de quête à donner */
        { Bouton[] b = { new Bouton("Fermer", null) }; C_hud.hud_dialogue(d.nom, d.apres, b, 1); return; }
        int e = D[i].etat;
        if (e == Q_DISPONIBLE)
        {
            if (!niveau_ok(i))
            { donneur_parler_texte = fmt(d.trop_tot, q.niveau);
              Bouton[] b = { new Bouton("Fermer", null) }; C_hud.hud_dialogue(d.nom, donneur_parler_texte, b, 1); return; }
            donneur_parler_texte = q.offre + fmt("\n\nRécompense : %d points d'expérience et %s", J.xp_gagne(q.xp), C_objets.objet(recompense(q)).nom);
            Bouton[] b2 = { new Bouton("Accepter", () => accepter()), new Bouton("Refuser", null) };
            C_hud.hud_dialogue(d.nom, donneur_parler_texte, b2, 2); return;
        }
        if (e == Q_EN_COURS)
        {
            int reste = q.objectif - MIN(D[i].compte, q.objectif);
            donneur_parler_texte = fmt(q.cours, reste, reste > 1 ? "s" : "");
            Bouton[] b = { new Bouton("Fermer", null) }; C_hud.hud_dialogue(d.nom, donneur_parler_texte, b, 1); return;
        }
        /* réalisée */
        if (receveur(i) != i)   /* à rendre chez une autre figure */
        { Bouton[] b = { new Bouton("Fermer", null) }; C_hud.hud_dialogue(d.nom, q.cours, b, 1); return; }
        donneur_parler_texte = q.fin + fmt("\n\nRécompense : %d points d'expérience et %s",
                                           J.xp_gagne(q.xp), C_objets.objet(recompense(q)).nom);
        Bouton[] bm = { new Bouton("Terminer la quête", () => rendre()) };
        C_hud.hud_dialogue(d.nom, donneur_parler_texte, bm, 1);
    }

    /* ---------------------------------------------------------------- animation et dessin */
    public static void donneurs_maj(float dt)
    {
        donneurs_construire_proches();
        for (int i = 0; i < NB_DONNEURS; i++)
        {
            Donneur d = D[i];
            /* le compte d'objets récupérés (le joueur peut déposer ou reprendre) */
            QueteD q = courante(i);
            // Collection quests are recounted from the inventory every frame, whether or not the
            // figure is built. Dropping items can move a quest from "to return" back to "in
            // progress".
            if (q != null && q.collecte != 0 && (d.etat == Q_EN_COURS || d.etat == Q_A_RENDRE))
            {
                int nb = C_objets.inventaire_compter(q.collecte);
                int ne = (nb >= q.objectif) ? Q_A_RENDRE : Q_EN_COURS;
                if (nb != d.compte || ne != d.etat)
                {
                    // The announcement plays only on the transition from in progress to done, not
                    // on every recount.
                    if (ne == Q_A_RENDRE && d.etat == Q_EN_COURS) objectif_atteint(i);
                    d.compte = nb; d.etat = ne; maj_suivi(i);
                }
            }
            if (!d.construit) continue;
            d.temps += dt;
            float facing = 0; v3 p = position_de(i, ref facing);
            Noeud tete = N(d.mo, d.tete);
            /* la tête suit l'archer */
            v3 lo = sub3(archer.pos, p);
            float vise = 0;
            if (len3(lo) < 10f)
            {
                // Rotates the offset by -facing into the figure's frame, so atan2(lx, lz) is the
                // yaw relative to where the body faces, clamped to ±0.9 rad. Beyond 10 units the
                // target yaw is 0.
                float cf = cosf_(-facing), sf = sinf_(-facing);
                float lx = cf * lo.x + sf * lo.z, lz = -sf * lo.x + cf * lo.z;
                vise = clampf(atan2f_(lx, lz), -0.9f, 0.9f);
            }
            // The blend factor is min(1, dt·3), about 0.05 per frame at 60 fps.
            tete.rot.y = lerp_angle(tete.rot.y, vise, minf(1, dt * 3));
            tete.rot.z = sinf_(d.temps * 0.27f + i) * 0.03f;
            float respire = sinf_(d.temps * 1.5f + i);
            N(d.mo, d.corps).ech = V3(1 + 0.006f * respire, 1 + 0.003f * respire, 1 + 0.010f * respire);
            /* clignements : intervalle 2,5 à 5,5 s */
            d.clignement -= dt;
            if (d.clignement <= 0 && d.cligne_t < 0)
            { d.cligne_t = 0; d.clignement = 2.5f + 3 * (0.5f + 0.5f * sinf_(d.temps * 7.3f + i)); }
            float ferme = 0;
            if (d.cligne_t >= 0)
            {
                d.cligne_t += dt;
                // sin(π·t/0.17) closes and reopens the eyelid over 0.17 s, peaking at 1 halfway.
                ferme = sinf_(PI * minf(d.cligne_t / 0.17f, 1));
                if (d.cligne_t > 0.17f) d.cligne_t = -1;
            }
            visage_cligner(d.mo, d.visage, ferme);
            /* le vent : cape et cheveux */
            v3 face = V3(-sinf_(facing), 0, -cosf_(facing));
            d.cape.flottement = add3(mul3(face, 0.012f), V3(0.006f, 0, 0));
            d.cheveux.flottement = V3(0.003f, 0, 0.002f);
        }
    }
    public static void donneurs_dessiner()
    {
        for (int i = 0; i < NB_DONNEURS; i++)
        {
            if (!D[i].construit || donneur_absent(i)) continue;
            float f = 0; v3 p = position_de(i, ref f);
            // Figures more than 200 units from the camera are not drawn. This is a 3D distance.
            if (len3(sub3(p, scene.cam_pos)) > 200) continue;
            mo_calculer(D[i].mo, m4_mul(m4_translation(p), m4_rot_y(f)));
            mo_dessiner(D[i].mo, null, null);
        }
    }
    public static void donneurs_etiquettes()
    {
        for (int i = 0; i < NB_DONNEURS; i++)
        {
            if (donneur_absent(i)) continue;
            v3 p = position_de(i);
            if (dist2d(p.x, p.z, archer.pos.x, archer.pos.z) > 60) continue;
            if (donneur_a_quete(i))
            {
                v3 t = add3(p, V3(0, 2.45f + sinf_(D[i].temps * 2.5f) * 0.06f, 0));
                // A gold "?" means a report is due here and a gold "!" means a quest to give. A
                // grey "?" marks a quest in progress or one to return elsewhere.
                if (a_rendre_ici(i) >= 0)   /* quête réussie : « ? » à venir l'entendre */
                    C_hud.etiquette_monde(t, "?", 0.64f, C4(1f, 0.82f, 0.15f, 1f), 1);
                else
                    C_hud.etiquette_monde(t, "!", 0.64f, C4(1f, 0.82f, 0.15f, 1f), 1);
            }
            else if (D[i].etat == Q_EN_COURS || (D[i].etat == Q_A_RENDRE && receveur(i) != i))   /* en cours / à rendre plus loin */
                C_hud.etiquette_monde(add3(p, V3(0, 2.45f, 0)), "?", 0.64f, C4(0.65f, 0.65f, 0.62f, 1f), 1);
            C_hud.etiquette_monde(add3(p, V3(0, 2.18f, 0)), DEF[i].nom + "\n" + DEF[i].metier, 0.144f, C4(0.95f, 0.85f, 0.55f, 1f), 0);
        }
    }
    public static int donneur_a_portee()
    {
        for (int i = 0; i < NB_DONNEURS; i++)
            if (!donneur_absent(i) && len3(sub3(archer.pos, position_de(i))) < PORTEE) return i;
        return -1;
    }
    public static int donneur_vise(v3 o, v3 d)
    {
        for (int i = 0; i < NB_DONNEURS; i++)
        {
            if (donneur_absent(i)) continue;
            v3 p = position_de(i);
            // Only figures within 6 units can be picked. The ray is sampled from t = 0 to 30 in
            // steps of 0.1 along d, 300 samples. A hit is within 0.5 horizontally and between 0
            // and 2.6 above the figure's base.
            if (len3(sub3(archer.pos, p)) > 6f) continue;
            for (float t = 0; t < 30; t += 0.1f)
            {
                v3 q = sub3(add3(o, mul3(d, t)), p);
                if (sqrtf_(q.x*q.x + q.z*q.z) < 0.5f && q.y > 0 && q.y < 2.6f) return i;
            }
        }
        return -1;
    }

    public static string donneur_nom(int i) => DEF[i].nom;

    /* ---------------------------------------------------------------- sauvegarde */
    public static void donneurs_ecrire(StringBuilder t)
    {
        // Three keys per figure, <cle>_numero, <cle>_etat and <cle>_compte, one per CRLF line, as
        // read back by donneurs_restaurer.
        for (int i = 0; i < NB_DONNEURS; i++)
            t.Append(fmt("%s_numero %d\r\n%s_etat %d\r\n%s_compte %d\r\n",
                         DEF[i].cle, D[i].index, DEF[i].cle, D[i].etat, DEF[i].cle, D[i].compte));
    }
    public static void donneurs_restaurer(string t)
    {
        for (int i = 0; i < NB_DONNEURS; i++)
        {
            // A null text means no save exists, so every value is 0: the first quest, available.
            int num = (t != null) ? C_sauvegarde.sauvegarde_valeur(t, fmt("%s_numero", DEF[i].cle), 0) : 0;
            int etat = (t != null) ? C_sauvegarde.sauvegarde_valeur(t, fmt("%s_etat", DEF[i].cle), 0) : 0;
            int compte = (t != null) ? C_sauvegarde.sauvegarde_valeur(t, fmt("%s_compte", DEF[i].cle), 0) : 0;
            // Any out-of-range value resets this figure to its first quest, available, with no
            // count.
            if (num < 0 || num > DEF[i].nbq || etat < 0 || etat > Q_RENDUE) { num = 0; etat = Q_DISPONIBLE; compte = 0; }
            // A finished series is forced to index nbq. A "delivered" state with quests left
            // becomes available again, which offers the next quest.
            if (num >= DEF[i].nbq) { num = DEF[i].nbq; etat = Q_RENDUE; }
            else if (etat == Q_RENDUE) etat = Q_DISPONIBLE;
            D[i].index = num; D[i].etat = etat; D[i].compte = compte;
            maj_suivi(i);
        }
    }

    /* ================================================================ test */
    /* RAPPORT : pour chaque série, accepter, abattre les bonnes créatures (ou ramasser l'objet), rendre. */
    public static void test_scenario()
    {
        C_archer.archer_fixer_niveau(30, 0);
        // Figures below index 4 are left out of this report. At most 8 quests per series are run.
        for (int i = 4; i < NB_DONNEURS; i++)
        {
            /* toute la série : accepter, abattre les créatures du compte, rendre */
            for (int fait = 0; fait < 8; fait++)
            {
                QueteD q = courante(i);
                if (q == null) break;
                // The inventory is emptied so a collection count starts at 0.
                C_objets.inventaire_vider();
                parle_a = i;
                accepter();
                /* le compte : on simule l'action du joueur là où la quête se fait */
                if (q.espece == -1) { for (int k = 0; k < q.objectif; k++) C_objets.inventaire_ajouter(q.collecte); }
                else if (q.espece != -2)
                    for (int k = 0; k < q.objectif; k++)
                    {
                        v3 pp = V3(q.zx + 2, 0, q.zz + 2); pp.y = C_monde.hauteur(pp.x, pp.z);
                        Ennemi e = (q.chef != 0) ? C_ennemis.ennemi_creer_elite(q.chef, pp, pp)
                                                 : C_ennemis.ennemi_creer(q.espece >= 0 ? q.espece : C_ennemis.SQUELETTE, pp, pp);
                        if (e == null) { fprintf(stderr, "  (plus de place pour une créature)\n"); break; }
                        // The slot is freed so each of the objectif spawns finds room.
                        C_ennemis.ennemi_blesser(e, 1e6f); donneurs_ennemi_abattu(e); e.actif = false;   /* libère la case pour la suivante */
                        if (q.chef != 0) break;   /* un chef, une mort */
                    }
                // For collection quests, this recount is what moves the state to Q_A_RENDRE.
                donneurs_maj(0.01f);
                int rc = receveur(i);
                fprintf(stderr, "%-28s | %-36s | état %d (%s) | à rendre chez %s, « ? » %d\n", DEF[i].court, q.titre, D[i].etat,
                        D[i].etat == Q_A_RENDRE ? "à rendre" : "en cours", DEF[rc].court, donneur_a_quete(rc));
                if (D[i].etat != Q_A_RENDRE) break;      /* objectif non atteint : le rapport s'arrête là */
                parle_a = i; rendre(); C_hud.hud_fermer_dialogue();
            }
            fprintf(stderr, "  => %s : %d / %d quêtes rendues\n", DEF[i].court, D[i].index, DEF[i].nbq);
        }
    }

    /* relecture des quêtes, du point de vue du joueur :
     *  - offre / en cours / compte rendu sont affichables, sans « % » qui reste ;
     *  - le compte progresse sur les bons camps et dans la zone ;
     *  - le receveur voit « ? » et tient l'objet ;
     *  - la récompense annoncée est bien reçue. */
    private static void t30_erreur(string quoi, string titre) { t30_erreurs++; fprintf(stderr, "  ERREUR %s : %s\n", titre, quoi); }
    public static void test_quetes30()
    {
        t30_erreurs = 0;
        int restants = 0;
        for (int i = 0; i < MAX_ENNEMIS; i++) restants += ennemis[i].actif ? 1 : 0;
        fprintf(stderr, "créatures actives : %d / %d\n", restants, MAX_ENNEMIS);
        C_monde.monde_camps_rapport();
        int lunette = -1;
        for (int i = 0; i < NB_DONNEURS; i++) if (DEF[i].cle == "lunette") lunette = i;
        // The lunette series is started at its sixth quest.
        D[lunette].index = 5; D[lunette].etat = Q_DISPONIBLE; D[lunette].compte = 0;
        int n = 0;
        /* les chaînes « blaise » d'abord, puis toutes celles à partir de la lunette */
        List<int> chaines = new List<int>();
        chaines.Add(indice_de("blaise")); for (int g = 2; g <= 7; g++) if (indice_de("blaise"+g) >= 0) chaines.Add(indice_de("blaise"+g));
        for (int i = lunette; i < NB_DONNEURS; i++) if (!chaines.Contains(i)) chaines.Add(i);
        foreach (int i in chaines)
        {
            if (donneur_absent(i) && courante(i) != null) t30_erreur("absent alors que sa chaîne l'attend", DEF[i].court);
            for (int fait = 0; fait < 8; fait++)
            {
                QueteD q = courante(i); if (q == null) break;
                n++;
                /* à son propre niveau, la quête doit être proposée */
                C_archer.archer_fixer_niveau(q.niveau, 0); C_objets.inventaire_vider();
                if (!donneur_a_quete(i)) t30_erreur("pas proposée au niveau " + q.niveau, q.titre);
                /* aucun « % » ne doit sortir des textes */
                string txt_bloque = fmt(DEF[i].trop_tot, q.niveau), progres = fmt(q.cours, 3, "s"), reste = fmt(q.cours, 1, "");
                if (txt_bloque.Contains("%") || progres.Contains("%") || reste.Contains("%")) t30_erreur("un « % » reste dans un texte", q.titre);
                donneur_parler(i); C_hud.hud_fermer_dialogue();
                parle_a = i; accepter();
                string srcq = "";
                if (q.espece == -1)
                {
                    /* on abat un échantillon large de la zone, butin résolu */
                    int dl = 0, ob = 0;
                    for (int k = 0; k < 8; k++)
                    {
                        // Eight boars on a circle of radius 25 around the zone, 0.8 rad apart, 6.4
                        // rad in all.
                        float x = q.zx + cosf_(k * 0.8f) * 25, z = q.zz + sinf_(k * 0.8f) * 25;
                        Ennemi e = C_ennemis.ennemi_creer(C_ennemis.SANGLIER, V3(x, C_monde.hauteur(x, z), z), V3(0, 0, 0));
                        if (e != null) e.niveau = q.niveau;
                    }
                    // The first pass samples enemies outside instances within max(zr, 90) of the
                    // zone, with no distance filter when the zone is at the origin. Instance
                    // enemies are sampled only if the first pass found nothing.
                    for (int mort = 0; mort < 2 && ob == 0; mort++)
                        for (int j = 0; j < MAX_ENNEMIS; j++)
                        {
                            Ennemi e = ennemis[j];
                            if (!ennemi_vivant(e)) continue;
                            if (e.instance != (mort == 1)) continue;
                            if (mort == 0 && (q.zx != 0 || q.zz != 0) && !(dist2d(e.pos.x, e.pos.z, q.zx, q.zz) <= maxf(q.zr, 90f))) continue;
                            // 20 loot rolls per enemy; dl counts rolls, not enemies.
                            for (int k = 0; k < 20; k++)
                            {
                                e.nb_butin = 0; C_objets.butin_generer(e);
                                for (int m = 0; m < e.nb_butin; m++) if (e.butin[m] == q.collecte) ob++;
                                dl++;
                            }
                            // Clears the rolled loot and coins so nothing from the test can be
                            // picked up.
                            e.nb_butin = 0; e.deniers = 0;
                        }
                    /* nettoyage : les créatures posées ne doivent pas faire tache dans la scène */
                    for (int j = 0; j < MAX_ENNEMIS; j++) if (ennemis[j].actif && ennemis[j].espece == C_ennemis.SANGLIER
                            && dist2d(ennemis[j].pos.x, ennemis[j].pos.z, q.zx, q.zz) < 40f) ennemis[j].actif = false;
                    srcq = fmt("objet %d : %d sur %d dépouilles", q.collecte, ob, dl);
                    if (ob == 0) t30_erreur(fmt("l'objet %d ne tombe sur aucune créature du lieu", q.collecte), q.titre);
                    for (int k = 0; k < q.objectif; k++) C_objets.inventaire_ajouter(q.collecte);   /* = le ramassage */
                }
                else if (q.espece != -2)
                {
                    if (q.chef != 0)   /* un chef-camp : il doit se tenir près de sa marque */
                    {
                        Ennemi chef = null;
                        for (int j = 0; j < MAX_ENNEMIS; j++) if (ennemi_vivant(ennemis[j]) && ennemis[j].chef == q.chef) chef = ennemis[j];
                        if (chef == null) t30_erreur("le chef n'est pas dans le monde", q.titre);
                        else
                        {
                            srcq = fmt("%s niv. %d à %.0f m du lieu", C_ennemis.ennemi_nom(chef), chef.niveau, dist2d(chef.pos.x, chef.pos.z, q.zx, q.zz));
                            // The tolerance is max(zr, 40) + 40, so zr 30 allows 80 units.
                            if (!chef.instance && (q.zx != 0 || q.zz != 0) && dist2d(chef.pos.x, chef.pos.z, q.zx, q.zz) > maxf(q.zr, 40f) + 40f)
                                t30_erreur("le chef est loin du lieu indiqué", q.titre);
                        }
                    }
                    else        /* dans la ZONE indiquée */
                    {
                        // With no match, the range prints as 99-0.
                        int dans = 0, lo = 99, hi = 0;
                        for (int j = 0; j < MAX_ENNEMIS; j++)
                        {
                            Ennemi e = ennemis[j];
                            if (!ennemi_vivant(e) || e.elite || e.instance) continue;
                            if (q.espece >= 0 && e.espece != q.espece) continue;
                            if (q.zr > 0 && dist2d(e.pos.x, e.pos.z, q.zx, q.zz) > q.zr) continue;
                            dans++; lo = MIN(lo, e.niveau); hi = MAX(hi, e.niveau);
                        }
                        srcq = fmt("%d créatures dans la zone, niv. %d-%d", dans, lo, hi);
                        if (dans == 0) t30_erreur("aucune créature à abattre dans la zone", q.titre);
                    }
                    for (int k = 0; k < q.objectif; k++)   /* = abattre le compte demandé, dans la zone */
                    {
                        v3 pp = V3(q.zx + 2, 0, q.zz + 2); pp.y = C_monde.hauteur(pp.x, pp.z);
                        Ennemi e = (q.chef != 0) ? C_ennemis.ennemi_creer_elite(q.chef, pp, pp)
                                                 : C_ennemis.ennemi_creer(q.espece >= 0 ? q.espece : C_ennemis.SQUELETTE, pp, pp);
                        if (e == null) { t30_erreur("plus de place pour une créature", q.titre); break; }
                        C_ennemis.ennemi_blesser(e, 1e6f);
                        donneurs_ennemi_abattu(e);            /* le même chemin que le joueur */
                        e.actif = false;                      /* libère la case pour la suivante */
                        if (q.chef != 0) break;               /* un chef, une mort */
                    }
                }
                else srcq = fmt("aller voir %s", DEF[receveur(i)].court);
                donneurs_maj(0.01f);   /* le compte vient de l'inventaire (collecte) */
                int rc = receveur(i);
                // The reward is computed before rendre() advances the series.
                int rec = recompense(q);     /* les comptes ci-dessous écrasent le sac */
                if (D[i].etat != Q_A_RENDRE) { t30_erreur(fmt("objectif non atteint (état %d, %d / %d)", D[i].etat, D[i].compte, q.objectif), q.titre); break; }
                if (C_objets.objet(rec) == null) t30_erreur(fmt("récompense %d inconnue", rec), q.titre);
                if (rc != i && a_rendre_ici(rc) != i) t30_erreur("le receveur ne la voit pas", q.titre);
                if (rc != i && donneur_absent(rc)) t30_erreur("le receveur n'est pas là", q.titre);
                if (q.espece == -2 && dist2d(q.zx, q.zz, position_de(rc).x, position_de(rc).z) > q.zr + 1) t30_erreur("le lieu indiqué n'est pas celui du receveur", q.titre);
                donneur_parler(rc); C_hud.hud_fermer_dialogue();   /* le texte de la fin doit sortir */
                int avant = C_objets.inventaire_compter(rec);
                parle_a = i; rendre();   /* = cliquer « Terminer la quête » */
                C_hud.hud_fermer_dialogue();
                // The reward counts as received only if the count of that object rose.
                if (C_objets.objet(rec) != null && C_objets.inventaire_compter(rec) <= avant) t30_erreur(fmt("récompense %d non reçue", rec), q.titre);
                fprintf(stderr, "%-22s | %-34s | niv. %2d | %s | → %s, récompense %d %s\n",
                    DEF[i].court, q.titre, q.niveau, srcq, DEF[rc].court, rec, C_objets.objet(rec) != null ? C_objets.objet(rec).nom : "?");
            }
            if (D[i].index < DEF[i].nbq) t30_erreur(fmt("chaîne inachevée (%d / %d)", D[i].index, DEF[i].nbq), DEF[i].court);
        }
        fprintf(stderr, "BILAN quetes30 : %d quêtes, %d erreur(s)\n", n, t30_erreurs);
    }
}
