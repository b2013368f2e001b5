/*
 * Builds an archer character as a tree of pivots and mesh pieces in C.mo, then decides which of
 * those pieces are visible and how they are tinted, based on worn equipment and character class.
 * construire_modele runs first. It creates the materials, uploads each mesh with J.envoyer, and
 * attaches pieces under pivots for the legs, torso, head, arms and held items. It records node
 * indices both in named C fields and in Noeuds lists through noter. habiller later reads those
 * fields and lists, toggles visibility and sets each node's teinte from the object definitions,
 * then calls habiller_classe, which reads A.classe. Body measures blend between two builds through
 * the femme and masc factors taken from the Apparence AP.
 */
using UnityEngine;

public static partial class C_archer {
    /// <summary>
    /// Must run before habiller, since it fills every C field and Noeuds list that habiller reads.
    /// J.mo_pivot and J.mo_piece each return an int node index. Every piece or pivot hangs from the
    /// parent index passed to it, at the given offset, and later changes to pos, rot or ech are
    /// made through J.N on that index.
    /// </summary>
    static void construire_modele() {
        Apparence ap = AP;
        // femme is exactly 0 or 1 and masc is its complement, so each measure written as a +
        // b*femme + c*masc picks one of two values. For example, the thigh width 1.04 + 0.10*masc
        // is 1.14 for a male build and 1.04 for a female one.
        float femme = (ap.femme != 0) ? 1f : 0f;
        float masc = 1f - femme;
        Materiau mt_vert = MT(0.15f, 0.42f, 0.18f, 1, 7f);
        Materiau mt_vert_fonce = MT(0.09f, 0.28f, 0.13f, 1, 7f);
        Materiau mt_bottes = MT(0.40f, 0.26f, 0.15f, 2, 6f);
        Materiau mt_cuir_fonce = MT(0.24f, 0.15f, 0.09f, 2, 6f);
        // The skin colour is PALETTE_PEAU indexed by ap.peau. Pieces use mt_peau_b, made from this
        // base by J.nouveau_mat, and that same material is stored as C.mt_peau_archer so habiller
        // can tint bare feet to it.
        Materiau mt_peau_base = J.mat_simple(PALETTE_PEAU[ap.peau]);
        mt_peau_base.enveloppe = 0.6f;
        mt_peau_base.peau = true;
        Materiau mt_peau_b = J.nouveau_mat(mt_peau_base);
        Materiau mt_chausses = MT(0.29f, 0.27f, 0.20f, 1, 9f);
        // The cape material is double-faced and marked souple with souple_haut 0 and souple_long
        // 1. mt_cb further down reads these two values back, so the gold trim on the cape uses the
        // same settings.
        Materiau mt_cape = MT(0.62f, 0.12f, 0.08f, 1, 5f);
        mt_cape.double_face = true;
        mt_cape.souple = true;
        mt_cape.souple_haut = 0f;
        mt_cape.souple_long = 1f;
        C.mt_cape = mt_cape;
        Materiau mt_or = J.mat_motif(J.mat_uni(J.RVB(0.85f, 0.66f, 0.20f)), 3, 10f);
        mt_or.brillant = true;
        Materiau mt_acier = J.mat_motif(J.mat_uni(J.RVB(0.42f, 0.45f, 0.50f)), 3, 8f);
        mt_acier.brillant = true;
        mt_acier.double_face = true;
        Materiau mt_or_double = J.nouveau_mat(mt_or);
        mt_or_double.double_face = true;
        Materiau mt_bordure = MT(0.60f, 0.47f, 0.20f, 5, 16f);
        C.mt_tunique = mt_vert;
        C.mt_tunique_fonce = mt_vert_fonce;
        C.mt_chausses = mt_chausses;
        C.mt_peau_archer = mt_peau_b;
        C.mt_cuir_fonce = mt_cuir_fonce;
        C.mt_gant = MT(0.48f, 0.32f, 0.19f, 2, 9f);
        // Every Noeuds list is replaced by an empty one before noter fills it, so after a build
        // the lists hold only this build's nodes. habiller walks each list up to its nb count.
        C.nb_cp = 0;
        C.nd_epaules = new C_archer.Noeuds();
        C.nd_domes = new C_archer.Noeuds();
        C.nd_brassards = new C_archer.Noeuds();
        C.nd_bottes = new C_archer.Noeuds();
        C.nd_pieds = new C_archer.Noeuds();
        C.nd_mains = new C_archer.Noeuds();
        C.nd_chaine = new C_archer.Noeuds();
        C.nd_gemmes = new C_archer.Noeuds();
        C.nd_boucle = new C_archer.Noeuds();
        C.nd_bande = new C_archer.Noeuds();
        C.nd_casque = new C_archer.Noeuds();
        C.nd_casque_gemme = new C_archer.Noeuds();
        C.nd_orteils = new C_archer.Noeuds();
        C.nd_ep_p1 = new C_archer.Noeuds();
        C.nd_ep_p2 = new C_archer.Noeuds();
        C.nd_ca_p1 = new C_archer.Noeuds();
        C.nd_ca_p2 = new C_archer.Noeuds();
        C.nd_br_p1 = new C_archer.Noeuds();
        C.nd_br_p2 = new C_archer.Noeuds();
        C.nd_gants = new C_archer.Noeuds();
        Materiau mt_gemme_base = J.mat_simple(J.RVB(0.16f, 0.38f, 0.90f));
        mt_gemme_base.brillant = true;
        mt_gemme_base.emission = J.RVB(0.01f, 0.03f, 0.10f);
        Materiau mt_gemme = J.nouveau_mat(mt_gemme_base);
        // The root pivot has parent -1, and everything else descends from it. A female build
        // scales the whole tree to 0.96 here rather than shrinking each part.
        C.modele = J.mo_pivot(C.mo, -1, J.V3(0f, 0f, 0f));
        J.N(C.mo, C.modele).ech = J.V3(1f, 1f, 1f);
        if (ap.femme != 0) {
            J.N(C.mo, C.modele).ech = J.V3(0.96f, 0.96f, 0.96f);
        }
        C.bassin = J.mo_pivot(C.mo, C.modele, J.V3(0f, 0.98f, 0f));
        // The thigh and shin meshes combine a relief function from C_silhouette with their profile
        // keys, while boot, sole, foot and ankle ring use plain J.PROFIL. All of these are
        // uploaded once, before the loop, and shared by both legs.
        Maillage m_cuisse = J.envoyer(J.PROFIL_RELIEF(new J.ReliefProfil(C_silhouette.relief_jambe), C_archer.construire_modele_CUISSE, 48, 8, new float[][]{J.K(-0.52f, 0.050f, 0.056f, 0.048f, 0f), J.K(-0.46f, 0.052f, 0.058f, 0.050f, 0f), J.K(-0.38f, 0.060f, 0.066f, 0.058f, 0f), J.K(-0.26f, 0.072f, 0.078f, 0.070f, 0f), J.K(-0.12f, 0.085f, 0.088f, 0.086f, 0f), J.K(0.00f, 0.093f, 0.090f, 0.098f, 0f), J.K(0.06f, 0.060f, 0.066f, 0.072f, 0f)}));
        Maillage m_tibia = J.envoyer(J.PROFIL_RELIEF(new J.ReliefProfil(C_silhouette.relief_jambe), C_archer.construire_modele_MOLLET, 48, 8, new float[][]{J.K(-0.47f, 0.030f, 0.034f, 0.034f, 0f), J.K(-0.43f, 0.032f, 0.035f, 0.036f, 0f), J.K(-0.36f, 0.037f, 0.040f, 0.045f, 0f), J.K(-0.25f, 0.048f, 0.046f, 0.060f, 0f), J.K(-0.14f, 0.054f, 0.050f, 0.066f, -0.004f), J.K(-0.05f, 0.052f, 0.052f, 0.054f, 0f), J.K(0.02f, 0.050f, 0.054f, 0.048f, 0f)}));
        Maillage m_botte = J.envoyer(J.PROFIL(40, 8, new float[][]{J.K(-0.50f, 0.046f, 0.050f, 0.058f, 0f), J.K(-0.46f, 0.044f, 0.048f, 0.050f, 0f), J.K(-0.40f, 0.047f, 0.050f, 0.052f, 0f), J.K(-0.32f, 0.055f, 0.056f, 0.066f, 0f), J.K(-0.24f, 0.063f, 0.062f, 0.078f, 0f), J.K(-0.18f, 0.068f, 0.066f, 0.080f, -0.004f), J.K(-0.15f, 0.072f, 0.070f, 0.083f, -0.004f)}));
        Maillage m_semelle = J.envoyer(J.PROFIL(28, 4, new float[][]{J.K(-0.082f, 0.016f, 0.008f, 0.008f, 0.022f), J.K(-0.07f, 0.027f, 0.0125f, 0.0125f, 0.0285f), J.K(-0.045f, 0.034f, 0.011f, 0.011f, 0.031f), J.K(-0.025f, 0.036f, 0.0075f, 0.0075f, 0.0335f), J.K(0.02f, 0.041f, 0.007f, 0.007f, 0.033f), J.K(0.07f, 0.049f, 0.0075f, 0.0075f, 0.0335f), J.K(0.11f, 0.053f, 0.0075f, 0.0075f, 0.0325f), J.K(0.145f, 0.051f, 0.011f, 0.011f, 0.023f), J.K(0.165f, 0.041f, 0.009f, 0.009f, 0.017f), J.K(0.179f, 0.014f, 0.005f, 0.005f, 0.012f)}));
        Maillage m_anneau_cheville = J.envoyer(J.PROFIL(32, 2, new float[][]{J.K(-0.433f, 0.0535f, 0.0575f, 0.0595f, 0f), J.K(-0.407f, 0.0555f, 0.0585f, 0.0605f, 0f)}));
        Maillage m_btn = J.envoyer(J.c_boite(J.V3(0.006f, 0.022f, 0.018f)));
        Materiau mt_semelle = MT(0.17f, 0.11f, 0.07f, 2, 8f);
        Materiau mt_bouton = J.mat_motif(J.mat_uni(J.RVB(0.85f, 0.66f, 0.20f)), 3, 10f);
        mt_bouton.brillant = true;
        Maillage m_rabat = J.envoyer(J.PROFIL(40, 3, new float[][]{J.K(-0.20f, 0.074f, 0.073f, 0.088f, 0f), J.K(-0.165f, 0.086f, 0.083f, 0.098f, 0f), J.K(-0.135f, 0.088f, 0.085f, 0.100f, 0f), J.K(-0.128f, 0.079f, 0.076f, 0.091f, 0f)}));
        Maillage m_pied = J.envoyer(J.PROFIL(32, 6, new float[][]{J.K(-0.075f, 0.018f, 0.022f, 0.016f, 0f), J.K(-0.06f, 0.030f, 0.034f, 0.032f, 0f), J.K(-0.03f, 0.034f, 0.038f, 0.046f, 0f), J.K(0.02f, 0.038f, 0.036f, 0.044f, 0f), J.K(0.07f, 0.044f, 0.037f, 0.030f, 0f), J.K(0.11f, 0.048f, 0.038f, 0.022f, 0f), J.K(0.145f, 0.046f, 0.037f, 0.016f, 0f), J.K(0.165f, 0.036f, 0.034f, 0.012f, 0f), J.K(0.172f, 0.012f, 0.020f, 0.006f, 0f)}));
        Maillage m_orteil = J.envoyer(J.c_ellipsoide(0.0105f, 0.016f, 0.0095f, 12));
        Maillage m_rotule = J.envoyer(J.c_ellipsoide(0.049f, 0.055f, 0.052f, 24));
        int jambe;
        // jambe 0 gives signe +1 and fills the _g fields; jambe 1 gives -1 and fills the _d
        // fields. Every mirrored x offset is multiplied by signe. The hip sits at 0.100 -
        // 0.006*femme, that is 0.100 for a male build and 0.094 for a female one.
        for (jambe = 0; jambe < 2; jambe++) {
            float signe = (jambe == 0) ? 1f : -1f;
            int cuisse = J.mo_pivot(C.mo, C.bassin, J.V3((0.100f - 0.006f * femme) * signe, 0f, 0f));
            int c_cuisse = J.mo_piece(C.mo, cuisse, m_cuisse, mt_chausses, J.V3(0f, 0f, 0f));
            J.N(C.mo, c_cuisse).ech = J.V3(1.04f + 0.10f * masc, 1f, 1.04f + 0.10f * masc);
            // The knee pivot is 0.47 under the hip. The kneecap, shin, boot, cuff, ankle ring and
            // button all hang from it rather than from the thigh.
            int genou = J.mo_pivot(C.mo, cuisse, J.V3(0f, -0.47f, 0f));
            int c_rotule = J.mo_piece(C.mo, genou, m_rotule, mt_chausses, J.V3(0f, 0.005f, 0.006f));
            int c_tibia = J.mo_piece(C.mo, genou, m_tibia, mt_chausses, J.V3(0f, 0f, 0f));
            J.N(C.mo, c_tibia).ech = J.V3(1.04f + 0.16f * masc, 1f, 1.04f + 0.16f * masc);
            int c_botte = J.mo_piece(C.mo, genou, m_botte, mt_bottes, J.V3(0f, 0f, 0f));
            J.N(C.mo, c_botte).ech = J.V3(1.10f, 1f, 1.10f);
            noter(C.nd_bottes, c_botte);
            int c_rabat = J.mo_piece(C.mo, genou, m_rabat, mt_bottes, J.V3(0f, 0f, 0f));
            noter(C.nd_bottes, c_rabat);
            // Each J.mo_lier call takes a piece, two pivots, an axis and a distance. Here every
            // lower-leg piece is paired with the thigh and knee pivots with an upward axis. The
            // thigh piece appears twice: once with the knee and a downward axis, once with the
            // pelvis and the thigh.
            J.mo_lier(C.mo, c_rabat, cuisse, genou, J.V3(0f, 1f, 0f), 0.070f);
            J.mo_lier(C.mo, c_cuisse, genou, genou, J.V3(0f, -1f, 0f), 0.070f);
            J.mo_lier(C.mo, c_cuisse, C.bassin, cuisse, J.V3(0f, 1f, 0f), 0.060f);
            J.mo_lier(C.mo, c_tibia, cuisse, genou, J.V3(0f, 1f, 0f), 0.070f);
            J.mo_lier(C.mo, c_rotule, cuisse, genou, J.V3(0f, 1f, 0f), 0.050f);
            J.mo_lier(C.mo, c_botte, cuisse, genou, J.V3(0f, 1f, 0f), 0.070f);
            // The foot is a piece rather than a pivot, placed 0.47 below the knee and turned a
            // quarter turn about x. It is recorded in nd_pieds so habiller can give it skin colour
            // when no boots are worn, and in pied_g or pied_d by side.
            int pied = J.mo_piece(C.mo, genou, m_pied, mt_cuir_fonce, J.V3(0f, -0.47f, 0f));
            noter(C.nd_pieds, pied);
            if (signe > 0f) {
                C.pied_g = pied;
            } else {
                C.pied_d = pied;
            }
            J.N(C.mo, pied).rot.x = Mathf.PI / 2f;
            J.N(C.mo, pied).ech = J.V3(1f, 1f, 1f);
            // The sole, ankle ring and side button join nd_bottes with the boot and its cuff, so
            // all of them appear and disappear with slot 8. The button's x is mirrored by signe.
            noter(C.nd_bottes, J.mo_piece(C.mo, pied, m_semelle, mt_semelle, J.V3(0f, 0f, 0f)));
            noter(C.nd_bottes, J.mo_piece(C.mo, genou, m_anneau_cheville, mt_cuir_fonce, J.V3(0f, 0f, 0f)));
            noter(C.nd_bottes, J.mo_piece(C.mo, genou, m_btn, mt_bouton, J.V3(signe * 0.0585f, -0.42f, 0.004f)));
            // The ankle pivot sits on the foot and turns by -PI/2, undoing the foot's quarter
            // turn. The boot is then tied to this pivot as well as to the knee.
            int cheville = J.mo_pivot(C.mo, pied, J.V3(0f, 0f, 0f));
            J.N(C.mo, cheville).rot.x = -Mathf.PI / 2f;
            J.mo_lier(C.mo, c_botte, cheville, cheville, J.V3(0f, -1f, 0f), 0.040f);
            // Five toes spread by t = fi/4, from 0 to 1. Toe 0 is the large one, scaled 1.12; the
            // others shrink as 0.78 - 0.1*t, so toe 1 is 0.755 and toe 4 is 0.68. With signe +1,
            // toe 0 sits at x 0.026*0.95 ≈ 0.0247 and y 0.158, while toe 4 sits at x (0.026 -
            // 0.054 - 0.004)*0.95 ≈ -0.0304 and y 0.122.
            int n_orteils = 5;
            int fi;
            for (fi = 0; fi < n_orteils; fi++) {
                float t = fi / 4f;
                float f_px = signe * (0.026f - 0.0135f * fi - ((fi != 0) ? 0.004f : 0f));
                float py = 0.158f - 0.03f * t * t - ((fi != 0) ? 0.006f : 0f);
                int f = J.mo_piece(C.mo, pied, m_orteil, mt_peau_b, J.V3(f_px * 0.95f, py, 0.026f + 0.003f * t));
                float sc = (fi != 0) ? 0.78f - 0.1f * t : 1.12f;
                J.N(C.mo, f).ech = J.V3(sc, sc, sc);
                noter(C.nd_orteils, f);
            }
            if (signe > 0f) {
                C.cuisse_g = cuisse;
                C.genou_g = genou;
            } else {
                C.cuisse_d = cuisse;
                C.genou_d = genou;
            }
        }
        // The torso pivot shares the pelvis origin. A female build uses C_silhouette.relief_torse
        // with construire_modele_FEMME; a male build uses relief_torse_archer with
        // construire_modele_HOMME and slightly wider keys. The torso piece is then narrowed to
        // 0.90 in x and 0.97 in z for a female build.
        C.buste = J.mo_pivot(C.mo, C.bassin, J.V3(0f, 0f, 0f));
        Maillage m_torse = J.envoyer((ap.femme != 0) ? J.PROFIL_RELIEF(new J.ReliefProfil(C_silhouette.relief_torse), C_archer.construire_modele_FEMME, 56, 8, new float[][]{J.K(-0.10f, 0.155f, 0.100f, 0.115f, 0f), J.K(0.00f, 0.163f, 0.105f, 0.120f, 0f), J.K(0.12f, 0.142f, 0.092f, 0.098f, 0f), J.K(0.24f, 0.158f, 0.108f, 0.104f, 0.005f), J.K(0.36f, 0.182f, 0.124f, 0.110f, 0.010f), J.K(0.47f, 0.196f, 0.122f, 0.110f, 0.008f), J.K(0.55f, 0.198f, 0.108f, 0.100f, 0f), J.K(0.60f, 0.198f, 0.094f, 0.090f, 0f), J.K(0.64f, 0.178f, 0.080f, 0.080f, 0f), J.K(0.68f, 0.122f, 0.068f, 0.068f, 0f), J.K(0.72f, 0.074f, 0.058f, 0.058f, 0f), J.K(0.745f, 0.060f, 0.054f, 0.054f, 0f)}) : J.PROFIL_RELIEF(new J.ReliefProfil(relief_torse_archer), C_archer.construire_modele_HOMME, 56, 8, new float[][]{J.K(-0.10f, 0.155f, 0.100f, 0.115f, 0f), J.K(0.00f, 0.160f, 0.104f, 0.118f, 0f), J.K(0.12f, 0.138f, 0.092f, 0.096f, 0f), J.K(0.24f, 0.160f, 0.110f, 0.104f, 0.005f), J.K(0.36f, 0.190f, 0.128f, 0.113f, 0.010f), J.K(0.47f, 0.208f, 0.127f, 0.115f, 0.008f), J.K(0.55f, 0.212f, 0.112f, 0.104f, 0f), J.K(0.60f, 0.210f, 0.097f, 0.093f, 0f), J.K(0.64f, 0.186f, 0.082f, 0.082f, 0f), J.K(0.68f, 0.126f, 0.070f, 0.070f, 0f), J.K(0.72f, 0.076f, 0.060f, 0.060f, 0f), J.K(0.745f, 0.062f, 0.056f, 0.056f, 0f)}));
        int c_torse = J.mo_piece(C.mo, C.buste, m_torse, mt_vert, J.V3(0f, 0f, 0f));
        J.N(C.mo, c_torse).ech = J.V3(1f - 0.10f * femme, 1f, 1f - 0.03f * femme);
        if (ap.femme != 0) {
            // The extra ellipsoid uses mt_vert like the torso, so habiller's material loop colours
            // it from slot 3 along with the tunic.
            Maillage m_buste = J.envoyer(J.c_ellipsoide(0.135f, 0.075f, 0.050f, 28));
            J.mo_piece(C.mo, C.buste, m_buste, mt_vert, J.V3(0f, 0.43f, 0.082f));
        }
        // The skirt and its fur border hang from the torso but are tied to both thighs in the loop
        // below, one call per thigh. The skirt's mt_vert_fonce follows slot 3 through habiller's
        // material loop; the border's mt_bordure belongs to no list and keeps its own colour.
        Maillage m_jupe = J.envoyer(J.PROFIL_RELIEF(new J.ReliefProfil(relief_jupe), null, 72, 8, new float[][]{J.K(-0.34f, 0.242f, 0.20f, 0.21f, 0f), J.K(-0.24f, 0.228f, 0.17f, 0.18f, 0f), J.K(-0.12f, 0.216f, 0.142f, 0.152f, 0f), J.K(-0.03f, 0.218f, 0.125f, 0.135f, 0f), J.K(0.03f, 0.200f, 0.115f, 0.124f, 0f), J.K(0.08f, 0.152f, 0.104f, 0.110f, 0f)}));
        int c_jupe = J.mo_piece(C.mo, C.buste, m_jupe, mt_vert_fonce, J.V3(0f, 0f, 0f));
        Maillage m_jupe_fourrure = J.envoyer(J.PROFIL_RELIEF(new J.ReliefProfil(relief_jupe), null, 72, 2, new float[][]{J.K(-0.347f, 0.249f, 0.207f, 0.217f, 0f), J.K(-0.295f, 0.241f, 0.193f, 0.203f, 0f)}));
        int c_jupe_fourrure = J.mo_piece(C.mo, C.buste, m_jupe_fourrure, mt_bordure, J.V3(0f, 0f, 0f));
        int i_jupe;
        for (i_jupe = 0; i_jupe < 2; i_jupe++) {
            int jb = (i_jupe == 0) ? C.cuisse_g : C.cuisse_d;
            J.mo_lier(C.mo, c_jupe, jb, jb, J.V3(0f, -1f, 0f), 0.080f);
            J.mo_lier(C.mo, c_jupe_fourrure, jb, jb, J.V3(0f, -1f, 0f), 0.080f);
        }
        // pv_collier is the node habiller shows only when slot 1 holds an object. A male build
        // moves it forward by 0.006 to clear the wider chest.
        C.pv_collier = J.mo_pivot(C.mo, C.buste, J.V3(0f, 0f, 0.006f * masc));
        Maillage m_arc_chaine = J.envoyer(J.c_cylindre(0.0035f, 0.0035f, 1f, 6, true));
        int cote_chaine;
        // Each side mirrors four points by sens_chaine and joins consecutive pairs with the
        // unit-length cylinder through J.mo_segment. This gives three links per side, six in all.
        // Both sides end at x 0, y 0.528, just above the pendant.
        for (cote_chaine = 0; cote_chaine < 2; cote_chaine++) {
            int seg;
            float sens_chaine = (cote_chaine != 0) ? -1f : 1f;
            v3[] points = {J.V3(0.075f * sens_chaine, 0.70f, 0.055f), J.V3(0.060f * sens_chaine, 0.640f, 0.101f), J.V3(0.034f * sens_chaine, 0.575f, 0.114f), J.V3(0f, 0.528f, 0.126f)};
            for (seg = 0; seg < 3; seg++) {
                int maillon = J.mo_piece(C.mo, C.pv_collier, m_arc_chaine, mt_or, J.V3(0f, 0f, 0f));
                J.mo_segment(C.mo, maillon, points[seg], points[seg + 1]);
                noter(C.nd_chaine, maillon);
            }
        }
        {
            // The pendant joins nd_chaine and so takes the object's main colour; the stone just in
            // front of it (z 0.130 against 0.125) goes to nd_gemmes for the accent colour.
            Maillage m_pendentif = J.envoyer(J.c_ellipsoide(0.021f, 0.027f, 0.008f, 20));
            int pendentif = J.mo_piece(C.mo, C.pv_collier, m_pendentif, mt_or, J.V3(0f, 0.505f, 0.125f));
            noter(C.nd_chaine, pendentif);
        }
        {
            Maillage m_pierre = J.envoyer(J.c_ellipsoide(0.013f, 0.018f, 0.008f, 20));
            int pierre = J.mo_piece(C.mo, C.pv_collier, m_pierre, mt_gemme, J.V3(0f, 0.505f, 0.130f));
            noter(C.nd_gemmes, pierre);
        }
        // The belt has its own pivot on the torso. The band goes to nd_bande; the buckle's two
        // horizontal bars, two uprights and prong go to nd_boucle. habiller tints the band with
        // the object's colour and the buckle with its accent.
        C.pv_ceinture = J.mo_pivot(C.mo, C.buste, J.V3(0f, 0f, 0f));
        Maillage m_ceinture = J.envoyer(J.PROFIL(40, 2, new float[][]{J.K(0.065f, 0.158f, 0.108f, 0.114f, 0f), J.K(0.16f, 0.153f, 0.102f, 0.105f, 0f)}));
        int c_ceinture = J.mo_piece(C.mo, C.pv_ceinture, m_ceinture, mt_bottes, J.V3(0f, 0f, 0f));
        noter(C.nd_bande, c_ceinture);
        J.N(C.mo, c_ceinture).ech = J.V3(1.03f, 1f, 1.04f);
        Maillage m_bouc_h = J.envoyer(J.c_boite(J.V3(0.066f, 0.012f, 0.008f)));
        Maillage m_bouc_v = J.envoyer(J.c_boite(J.V3(0.012f, 0.060f, 0.008f)));
        noter(C.nd_boucle, J.mo_piece(C.mo, C.pv_ceinture, m_bouc_h, mt_or, J.V3(0f, 0.137f, 0.115f)));
        noter(C.nd_boucle, J.mo_piece(C.mo, C.pv_ceinture, m_bouc_h, mt_or, J.V3(0f, 0.089f, 0.115f)));
        noter(C.nd_boucle, J.mo_piece(C.mo, C.pv_ceinture, m_bouc_v, mt_or, J.V3(0.027f, 0.113f, 0.115f)));
        noter(C.nd_boucle, J.mo_piece(C.mo, C.pv_ceinture, m_bouc_v, mt_or, J.V3(-0.027f, 0.113f, 0.115f)));
        Maillage m_bouc_d = J.envoyer(J.c_boite(J.V3(0.036f, 0.006f, 0.006f)));
        noter(C.nd_boucle, J.mo_piece(C.mo, C.pv_ceinture, m_bouc_d, mt_or, J.V3(-0.006f, 0.113f, 0.117f)));
        // This strap across the chest hangs directly from the torso and joins no list. Its
        // mt_bottes is not one of the materials habiller's loop matches, so the strap is neither
        // hidden nor tinted. It is tilted 0.6 rad about z and set 0.007 further forward for a male
        // build.
        int c_pan = J.mo_piece(C.mo, C.buste, J.envoyer(J.c_boite(J.V3(0.045f, 0.620f, 0.012f))), mt_bottes, J.V3(0.020f, 0.380f, 0.122f + 0.007f * masc));
        J.N(C.mo, c_pan).rot.z = 0.6f;
        Maillage m_bas = J.envoyer(J.PROFIL(36, 6, new float[][]{J.K(0.655f, 0.158f, 0.080f, 0.080f, 0f), J.K(0.690f, 0.118f, 0.071f, 0.071f, 0f), J.K(0.718f, 0.082f, 0.063f, 0.064f, 0f)}));
        int c_bas = J.mo_piece(C.mo, C.buste, m_bas, mt_vert_fonce, J.V3(0f, 0f, 0f));
        J.N(C.mo, c_bas).ech = J.V3(1.02f, 1f, 1.03f);
        // The shoulder roll uses the cape material, which habiller never matches, so it stays the
        // cape colour whatever is worn.
        Maillage m_epaulier = J.envoyer(J.c_ellipsoide(0.145f, 0.040f, 0.050f, 28));
        J.mo_piece(C.mo, C.buste, m_epaulier, C.mt_cape, J.V3(0f, 0.664f, -0.092f));
        Maillage m_cou = J.envoyer(J.PROFIL(32, 6, new float[][]{J.K(0.620f, 0.080f, 0.068f, 0.072f, 0f), J.K(0.690f, 0.060f, 0.056f, 0.060f, 0f), J.K(0.740f, 0.054f, 0.056f, 0.051f, 0.004f), J.K(0.818f, 0.051f, 0.053f, 0.049f, 0.008f)}));
        int c_cou = J.mo_piece(C.mo, C.buste, m_cou, mt_peau_b, J.V3(0f, 0f, 0f));
        // For the neck width, a female build gets 0.87 on both axes; a male build gets 1.20 in x
        // and 1.18 in z.
        J.N(C.mo, c_cou).ech = J.V3(1f - 0.13f * femme + 0.20f * masc, 1f, 1f - 0.13f * femme + 0.18f * masc);
        // The face record is reset with J.raz before filling, so no field keeps a value from an
        // earlier build. Colours come from three palettes indexed by the appearance. barbe is
        // forced to 0 for a female build, and marque receives masc.
        J.raz<Visage>(C.visage);
        C.visage.peau = PALETTE_PEAU[ap.peau];
        C.visage.poil = PALETTE_CHEVEUX[ap.cheveux];
        C.visage.iris = PALETTE_YEUX[ap.yeux];
        C.visage.femme = femme;
        C.visage.barbe = (ap.femme != 0) ? 0 : ap.barbe;
        C.visage.marque = masc;
        // J.mo_tete creates the head under the torso. It is then moved to y 0.868 and scaled 1.12.
        // The helmet, mail coif, cloth hood and both hair pieces all hang from this node.
        C.tete = J.mo_tete(C.mo, C.buste, C.visage);
        J.N(C.mo, C.tete).pos = J.V3(0f, 0.800f + 0.068f, 0.018f);
        J.N(C.mo, C.tete).ech = J.V3(1.12f, 1.12f, 1.12f);
        C.cheveux = J.mo_chevelure(C.mo, C.tete, PALETTE_CHEVEUX[ap.cheveux], LONGUEURS[ap.longueur]);
        // C.mt_cheveux is read from the hair node's own material, so the tucked-hair piece made a
        // few lines later uses the same material as the full hair.
        C.mt_cheveux = J.N(C.mo, C.cheveux).mat;
        Materiau ma_b = J.mat_simple(J.RVB(0.80f, 0.80f, 0.80f));
        ma_b.brillant = true;
        ma_b.double_face = true;
        ma_b.motif = 3;
        ma_b.motif_echelle = 40f;
        Materiau mt_ca_b = J.nouveau_mat(ma_b);
        // pv_casque holds two children: pv_casque_ouvert for the open helmet and pv_heaume for the
        // closed helm. The open helmet's pieces are split between nd_casque (tinted), nd_ca_p1
        // (shown from tier 1) and nd_ca_p2 (shown from tier 2). The crest and the plumes are in
        // both nd_casque and nd_ca_p2.
        C.pv_casque = J.mo_pivot(C.mo, C.tete, J.V3(0f, 0.004f, -0.006f));
        C.pv_casque_ouvert = J.mo_pivot(C.mo, C.pv_casque, J.V3(0f, 0f, 0f));
        int c_cloche = J.mo_piece(C.mo, C.pv_casque_ouvert, J.envoyer(J.c_calotte(0.106f, 0.136f, 0.122f, 0.0f, 1.3f, 36)), mt_ca_b, J.V3(0f, 0f, 0f));
        noter(C.nd_casque, c_cloche);
        int c_cloche_g = J.mo_piece(C.mo, C.pv_casque_ouvert, J.envoyer(J.c_calotte(0.109f, 0.139f, 0.125f, 1.17f, 1.32f, 36)), mt_or_double, J.V3(0f, 0f, 0f));
        noter(C.nd_ca_p1, c_cloche_g);
        // This upright piece sits at y -0.100 + 0.130 = 0.030, is tilted -0.22 about x, and is
        // drawn back 0.004 for a female build. The stone above it, at y 0.074, goes to
        // nd_casque_gemme for the accent colour.
        int c_plantoir = J.mo_piece(C.mo, C.pv_casque_ouvert, J.envoyer(J.c_boite(J.V3(0.012f, 0.052f, 0.007f))), mt_ca_b, J.V3(0f, -0.100f + 0.130f, 0.104f - 0.004f * femme));
        J.N(C.mo, c_plantoir).rot.x = -0.22f;
        noter(C.nd_casque, c_plantoir);
        noter(C.nd_casque_gemme, J.mo_piece(C.mo, C.pv_casque_ouvert, J.envoyer(J.c_ellipsoide(0.009f, 0.011f, 0.005f, 14)), mt_gemme, J.V3(0f, -0.100f + 0.174f, 0.106f)));
        int c_crete = J.mo_piece(C.mo, C.pv_casque_ouvert, J.envoyer(J.c_ellipsoide(0.008f, 0.030f, 0.115f, 18)), mt_ca_b, J.V3(0f, 0.122f, -0.008f));
        noter(C.nd_casque, c_crete);
        noter(C.nd_ca_p2, c_crete);
        int cote_plume;
        // The two plumes mirror each other through sens. Each is turned 0.78 rad about y outward
        // and -0.1*sens about z.
        for (cote_plume = 0; cote_plume < 2; cote_plume++) {
            float sens = (cote_plume == 0) ? 1 : -1;
            Maillage m_plume = J.envoyer(J.c_ellipsoide(0.008f, 0.050f, 0.034f, 16));
            int plume = J.mo_piece(C.mo, C.pv_casque_ouvert, m_plume, mt_ca_b, J.V3(0.079f * sens, -0.018f, 0.050f));
            J.N(C.mo, plume).rot = J.V3(0.08f, 0.78f * sens, -0.1f * sens);
            noter(C.nd_casque, plume);
            noter(C.nd_ca_p2, plume);
        }
        // The closed helm is scaled to 0.95 under pv_casque. Only its shell and its rim go into
        // nd_casque and take the object's colour; the slits, bars and holes keep their own
        // materials.
        C.pv_heaume = J.mo_pivot(C.mo, C.pv_casque, J.V3(0f, 0f, 0f));
        J.N(C.mo, C.pv_heaume).ech = J.V3(0.95f, 0.95f, 0.95f);
        noter(C.nd_casque, J.mo_piece(C.mo, C.pv_heaume, J.envoyer(c_heaume()), mt_ca_b, J.V3(0f, 0f, 0.004f)));
        Materiau mt_noir = J.nouveau_mat(J.mat_simple(J.RVB(0.02f, 0.02f, 0.025f)));
        int i_fente;
        // The eye slits are mirrored by sens and turned ±0.32 rad about y, following the curve of
        // the face.
        for (i_fente = 0; i_fente < 2; i_fente++) {
            float sens = (i_fente == 0) ? 1 : -1;
            int fente = J.mo_piece(C.mo, C.pv_heaume, J.envoyer(J.c_boite(J.V3(0.06f, 0.008f, 0.02f))), mt_noir, J.V3(0.042f * sens, 0.02f, 0.135f));
            J.N(C.mo, fente).rot.y = -0.32f * sens;
        }
        J.mo_piece(C.mo, C.pv_heaume, J.envoyer(J.c_boite(J.V3(0.014f, 0.2f, 0.012f))), mt_or_double, J.V3(0f, -0.02f, 0.146f));
        J.mo_piece(C.mo, C.pv_heaume, J.envoyer(J.c_boite(J.V3(0.15f, 0.014f, 0.012f))), mt_or_double, J.V3(0f, 0.055f, 0.143f));
        int i_trou;
        // There are six holes, the first three on the +x side. rang = i%3 moves each hole outward
        // by 0.012 and down by 0.014, so hole 2 is at x 0.054, y -0.098, and hole 5 is its mirror.
        for (i_trou = 0; i_trou < 6; i_trou++) {
            float sens = (i_trou < 3) ? 1 : -1;
            float rang = i_trou % 3;
            J.mo_piece(C.mo, C.pv_heaume, J.envoyer(J.c_ellipsoide(0.004f, 0.004f, 0.003f, 8)), mt_noir, J.V3(sens * (0.03f + 0.012f * rang), -0.07f - 0.014f * rang, 0.137f));
        }
        noter(C.nd_casque, J.mo_piece(C.mo, C.pv_heaume, J.envoyer(J.PROFIL(36, 2, new float[][]{J.K(0.112f, 0.1145f, 0.1275f, 0.1225f, 0f), J.K(0.124f, 0.1105f, 0.1225f, 0.1185f, 0f)})), mt_or_double, J.V3(0f, 0f, 0.004f)));
        // The mail material is flagged mailles. It is used only by the coif pv_camail, which
        // habiller shows only with the closed helm.
        Materiau bma = J.mat_simple(J.RVB(0.62f, 0.64f, 0.68f));
        bma.brillant = true;
        bma.double_face = true;
        bma.motif = 3;
        bma.motif_echelle = 22f;
        bma.mailles = true;
        Materiau mt_maille = J.nouveau_mat(bma);
        Maillage m_coif = J.envoyer(c_capuchon(true));
        C.pv_camail = J.mo_piece(C.mo, C.tete, m_coif, mt_maille, J.V3(0f, 0f, -0.018f));
        J.N(C.mo, C.pv_camail).ech = J.V3(0.86f, 0.9f, 0.86f);
        // The tucked-hair piece is shown by habiller only under the open helmet. The full hair
        // node is shown only when no headgear is worn.
        C.pv_cheveux_tasses = J.mo_piece(C.mo, C.tete, J.envoyer(C_archer.c_cheveux_tasses()), C.mt_cheveux, J.V3(0f, 0f, 0f));
        Materiau mt_rb = MT(0.26f, 0.25f, 0.17f, 1, 6f);
        mt_rb.double_face = true;
        Materiau mt_druide = MT(0.22f, 0.30f, 0.16f, 1, 7f);
        mt_druide.double_face = true;
        Materiau mt_caP = J.mat_simple(J.RVB(1f, 1f, 1f));
        mt_caP.double_face = true;
        // The front and back robe pieces hang from the pelvis, 0.010 in front of and behind it.
        // They are given one scale through the chained assignment: 0.92 by 0.96 for a female
        // build, 1 otherwise. habiller_classe shows them only for the druid class.
        C.pv_robe_av = J.mo_piece(C.mo, C.bassin, J.envoyer(C_archer.c_robe(true)), mt_rb, J.V3(0f, 0f, 0.010f));
        C.pv_robe_ar = J.mo_piece(C.mo, C.bassin, J.envoyer(C_archer.c_robe(false)), mt_rb, J.V3(0f, 0f, -0.010f));
        J.N(C.mo, C.pv_robe_av).ech = J.N(C.mo, C.pv_robe_ar).ech = J.V3(1f - 0.08f * femme, 1f, 1f - 0.04f * femme);
        // pv_druide groups the mantelet and both clasp sets. habiller_classe toggles visibility on
        // this single node rather than on each piece.
        C.pv_druide = J.mo_pivot(C.mo, C.buste, J.V3(0f, 0f, 0f));
        J.N(C.mo, C.pv_druide).ech = J.V3(1f - 0.1f * femme, 1f, 1f - 0.05f * femme);
        J.mo_piece(C.mo, C.pv_druide, J.envoyer(C_archer.c_mantelet()), mt_caP, J.V3(0f, 0f, 0f));
        int i_fermoir;
        for (i_fermoir = 0; i_fermoir < 2; i_fermoir++) {
            float sens = (i_fermoir == 0) ? 1 : -1;
            int fermoir = J.mo_piece(C.mo, C.pv_druide, J.envoyer(J.c_ellipsoide(0.042f, 0.052f, 0.028f, 14)), mt_bottes, J.V3(0.135f * sens, 0.020f, 0.105f));
            J.N(C.mo, fermoir).rot.z = -0.15f * sens;
            J.mo_piece(C.mo, C.pv_druide, J.envoyer(J.c_cylindre(0.022f, 0.026f, 0.022f, 10, true)), mt_cuir_fonce, J.V3(0.135f * sens, 0.070f, 0.100f));
        }
        // The cloth hood hangs from the head with mt_druide. Storing that material as
        // C.mt_capuchon is what lets habiller's material loop find the hood and colour it from
        // slot 0.
        C.pv_capuchon = J.mo_piece(C.mo, C.tete, J.envoyer(C_archer.c_capuchon(false)), mt_druide, J.V3(0f, 0.014f, -0.020f));
        C.mt_capuchon = mt_druide;
        // The cape width argument is 0.440 - 0.040*femme, so 0.40 for a female build. cape_etire
        // repeats the same expression so every ornament is built to the same width as the cape.
        C.cape = J.mo_piece(C.mo, C.buste, J.envoyer(C_silhouette.c_cape(0.440f - 0.040f * femme, 1f)), mt_cape, J.V3(0f, 0.660f, -0.125f));
        Materiau mt_rab = MT(0.60f, 0.12f, 0.08f, 1, 5f);
        mt_rab.double_face = true;
        C.pv_capuche_archer = J.mo_piece(C.mo, C.buste, J.envoyer(C_archer.c_capuche_rabattue()), mt_rab, J.V3(0f, 0f, -0.012f));
        J.N(C.mo, C.pv_capuche_archer).ech = J.V3(1f - 0.080f * femme, 1f, 1f - 0.050f * femme);
        Materiau mt_cb = MT(0.85f, 0.66f, 0.20f, 5, 16f);
        mt_cb.double_face = true;
        mt_cb.souple = true;
        mt_cb.souple_haut = mt_cape.souple_haut;
        mt_cb.souple_long = mt_cape.souple_long;
        C.mt_cape_galon = mt_cb;
        float cape_etire = 0.440f - 0.040f * femme;
        int i_galon;
        // The two trims use ornament index -1, the first with premier true and the second with
        // false. Both hang directly from the cape node and are never toggled.
        for (i_galon = 0; i_galon < 2; i_galon++) {
            bool premier = (i_galon == 0);
            Maillage m_galon = J.envoyer(C_archer.c_cape_ornement(cape_etire, 1f, -1, premier));
            J.mo_piece(C.mo, C.cape, m_galon, mt_cb, J.V3(0f, 0f, 0f));
        }
        int i_charge;
        // One pivot is made per charge index 0 to 2, each holding its own ornament built with that
        // index. habiller_classe shows only the pivot whose index equals the class.
        for (i_charge = 0; i_charge < 3; i_charge++) {
            C.pv_cape_charge[i_charge] = J.mo_pivot(C.mo, C.cape, J.V3(0f, 0f, 0f));
            Maillage m_chev = J.envoyer(C_archer.c_cape_ornement(cape_etire, 1f, i_charge, true));
            J.mo_piece(C.mo, C.pv_cape_charge[i_charge], m_chev, mt_cb, J.V3(0f, 0f, 0f));
        }
        // The quiver pivot sits on the back (z -0.17) and is tilted -0.35 rad about z. None of its
        // pieces join a list, so habiller never hides or tints them.
        C.carquois_n = J.mo_pivot(C.mo, C.buste, J.V3(0.10f, 0.38f, -0.17f));
        J.N(C.mo, C.carquois_n).rot.z = -0.35f;
        Maillage m_car = J.envoyer(J.PROFIL(24, 2, new float[][]{J.K(-0.3f, 0.055f, 0.055f, 0.055f, 0f), J.K(0.280f, 0.068f, 0.068f, 0.068f, 0f)}));
        J.mo_piece(C.mo, C.carquois_n, m_car, mt_bottes, J.V3(0f, 0f, 0f));
        Maillage m_fut = J.envoyer(J.c_cylindre(0.008f, 0.008f, 0.25f, 6, true));
        Materiau mt_plu = M(0.71f, 0.27f, 0.18f);
        J.mat_motif(mt_plu, 4, 30f);
        int i_fleche;
        // Nine arrows are placed at angle 2.40*i rad and radius 0.016 + 0.004*i, so each later
        // arrow lies further out. Heights step down 0.008 in a cycle of three. For example, arrow
        // 2 is at radius 0.024, angle 4.80, height 0.384.
        for (i_fleche = 0; i_fleche < 9; i_fleche++) {
            J.mo_piece(C.mo, C.carquois_n, m_fut, mt_plu, J.V3(J.cosf_(i_fleche * 2.40f) * (0.016f + 0.004f * i_fleche), 0.400f - 0.008f * (i_fleche % 3), J.sinf_(i_fleche * 2.40f) * (0.016f + 0.004f * i_fleche)));
        }
        int i_coche;
        // Three bands sit at alt -0.270, -0.020 and 0.230. fb interpolates the quiver radius
        // linearly from 0.056 at -0.300 to 0.068 at 0.280 and adds 0.005. For alt -0.270, t =
        // 0.03/0.58 ≈ 0.052, so fb ≈ 0.0566 + 0.005 = 0.0616. Each band is 0.036 tall and is
        // topped by a gold ring 0.005 tall and 0.002 wider.
        for (i_coche = 0; i_coche < 3; i_coche++) {
            float alt = -0.270f + 0.25f * i_coche;
            float fb = J.lerpf(0.056f, 0.068f, (alt + 0.300f) / (0.280f + 0.300f)) + 0.005f;
            Maillage m_coche = J.envoyer(J.PROFIL(24, 2, new float[][]{J.K(alt - 0.018f, fb, fb, fb, 0f), J.K(alt + 0.018f, fb, fb, fb, 0f)}));
            J.mo_piece(C.mo, C.carquois_n, m_coche, mt_cuir_fonce, J.V3(0f, 0f, 0f));
            Maillage m_an = J.envoyer(J.PROFIL(24, 2, new float[][]{J.K(alt + 0.018f, fb + 0.002f, fb + 0.002f, fb + 0.002f, 0f), J.K(alt + 0.023f, fb + 0.002f, fb + 0.002f, fb + 0.002f, 0f)}));
            J.mo_piece(C.mo, C.carquois_n, m_an, mt_or, J.V3(0f, 0f, 0f));
        }
        Maillage m_fond = J.envoyer(J.c_ellipsoide(0.058f, 0.020f, 0.058f, 16));
        J.mo_piece(C.mo, C.carquois_n, m_fond, mt_cuir_fonce, J.V3(0f, -0.305f, 0f));
        Maillage m_rim = J.envoyer(J.PROFIL(24, 2, new float[][]{J.K(0.270f, 0.072f, 0.072f, 0.072f, 0f), J.K(0.30f, 0.070f, 0.070f, 0.070f, 0f)}));
        J.mo_piece(C.mo, C.carquois_n, m_rim, mt_cuir_fonce, J.V3(0f, 0f, 0f));
        Maillage m_bnd = J.envoyer(J.c_boite(J.V3(0.020f, 0.400f, 0.008f)));
        int c_bnd = J.mo_piece(C.mo, C.carquois_n, m_bnd, mt_cuir_fonce, J.V3(0f, 0f, 0.070f));
        J.N(C.mo, c_bnd).rot.z = 0.05f;
        // The upper arm uses C_silhouette.relief_bras for a female build and relief_bras_archer
        // otherwise. Every arm mesh here is uploaded once and shared by both arms.
        Maillage m_bras_haut = J.envoyer(J.PROFIL_RELIEF((ap.femme != 0) ? new J.ReliefProfil(C_silhouette.relief_bras) : new J.ReliefProfil(relief_bras_archer), 0, 48, 8, new float[][]{J.K(-0.31f, 0.042f, 0.042f, 0.040f, 0f), J.K(-0.25f, 0.046f, 0.050f, 0.047f, 0f), J.K(-0.15f, 0.052f, 0.058f, 0.054f, 0f), J.K(-0.06f, 0.058f, 0.057f, 0.056f, 0f), J.K(0.00f, 0.058f, 0.055f, 0.055f, 0f), J.K(0.035f, 0.050f, 0.048f, 0.048f, 0f), J.K(0.058f, 0.032f, 0.031f, 0.031f, 0f), J.K(0.070f, 0.006f, 0.006f, 0.006f, 0f)}));
        Maillage m_av_brass = J.envoyer(J.PROFIL(40, 8, new float[][]{J.K(-0.27f, 0.027f, 0.019f, 0.019f, 0f), J.K(-0.22f, 0.031f, 0.022f, 0.022f, 0f), J.K(-0.14f, 0.037f, 0.030f, 0.030f, 0f), J.K(-0.07f, 0.046f, 0.040f, 0.038f, 0f), J.K(-0.02f, 0.046f, 0.042f, 0.040f, 0f), J.K(0.03f, 0.040f, 0.040f, 0.040f, 0f)}));
        Maillage m_av_avant = J.envoyer(J.PROFIL(28, 4, new float[][]{J.K(-0.25f, 0.034f, 0.029f, 0.029f, 0f), J.K(-0.18f, 0.040f, 0.034f, 0.034f, 0f), J.K(-0.08f, 0.050f, 0.044f, 0.044f, 0f)}));
        Maillage m_che = J.envoyer(J.c_ellipsoide(0.036f, 0.095f, 0.016f, 18));
        Maillage m_poi = J.envoyer(J.c_ellipsoide(0.036f, 0.034f, 0.016f, 14));
        Maillage m_av_av = J.envoyer(J.PROFIL(28, 2, new float[][]{J.K(-0.012f, 0.052f, 0.047f, 0.047f, 0f), J.K(0.012f, 0.050f, 0.045f, 0.045f, 0f)}));
        Maillage m_av_brn = J.envoyer(J.PROFIL(28, 3, new float[][]{J.K(-0.268f, 0.039f, 0.034f, 0.034f, 0f), J.K(-0.248f, 0.037f, 0.032f, 0.032f, 0f), J.K(-0.228f, 0.033f, 0.028f, 0.028f, 0f)}));
        Maillage m_brass = J.envoyer(J.PROFIL(40, 4, new float[][]{J.K(-0.325f, 0.048f, 0.047f, 0.045f, 0f), J.K(-0.31f, 0.051f, 0.050f, 0.048f, 0f), J.K(-0.285f, 0.050f, 0.051f, 0.048f, 0f), J.K(-0.265f, 0.047f, 0.050f, 0.046f, 0f)}));
        Maillage m_bras = J.envoyer(J.PROFIL(28, 4, new float[][]{J.K(-0.29f, 0.026f, 0.020f, 0.020f, 0f), J.K(-0.268f, 0.031f, 0.025f, 0.025f, 0f), J.K(-0.24f, 0.036f, 0.030f, 0.030f, 0f), J.K(-0.222f, 0.040f, 0.035f, 0.035f, 0f)}));
        Maillage m_dome = J.envoyer(J.c_ellipsoide(0.110f, 0.075f, 0.100f, 24));
        Maillage[] m_lames = new Maillage[3];
        Maillage[] m_liseres = new Maillage[3];
        Maillage m_ep = J.envoyer(J.c_ellipsoide(0.012f, 0.022f, 0.100f, 14));
        Maillage m_ep_le = J.envoyer(J.c_ellipsoide(0.018f, 0.018f, 0.006f, 14));
        int i_lame;
        // Plates 0 and 1 grow their radii by 0.008, 0.010 and 0.008 and shift their arc by 0.1 per
        // step. Each edging is 2% larger than its plate and covers from 0.11 before the arc's end
        // to 0.010 past it, so plate 1's edging spans 1.89 to 2.01. Plate 2 and its edging are
        // given directly with larger radii.
        for (i_lame = 0; i_lame < 2; i_lame++) {
            float rx = 0.12f + 0.008f * i_lame;
            float ry = 0.090f + 0.010f * i_lame;
            float rz = 0.110f + 0.008f * i_lame;
            float angle_debut = 1.300f + 0.1f * i_lame;
            float angle_fin = 1.900f + 0.1f * i_lame;
            m_lames[i_lame] = J.envoyer(J.c_calotte(rx, ry, rz, angle_debut, angle_fin, 32));
            m_liseres[i_lame] = J.envoyer(J.c_calotte(rx * 1.020f, ry * 1.020f, rz * 1.020f, angle_fin - 0.11f, angle_fin + 0.010f, 32));
        }
        m_lames[2] = J.envoyer(J.c_calotte(0.136f, 0.11f, 0.126f, 1.5f, 2.1f, 32));
        m_liseres[2] = J.envoyer(J.c_calotte(0.139f, 0.112f, 0.129f, 1.99f, 2.11f, 32));
        Maillage m_clou = J.envoyer(J.c_ellipsoide(0.0085f, 0.0085f, 0.0085f, 10));
        Maillage m_coude = J.envoyer(J.c_ellipsoide(0.044f, 0.045f, 0.044f, 16));
        int cote_bras;
        // cote +1 fills the _g fields and cote -1 the _d fields. The shoulder sits at x 0.224 -
        // 0.020*femme + 0.012*masc, that is 0.236 for a male build and 0.204 for a female one.
        for (cote_bras = 0; cote_bras < 2; cote_bras++) {
            float cote = (cote_bras == 0) ? 1 : -1;
            int epaule = J.mo_pivot(C.mo, C.buste, J.V3((0.224f - 0.020f * femme + 0.012f * masc) * cote, 0.572f, -0.005f));
            int epaulette = J.mo_pivot(C.mo, epaule, J.V3(0.025f * cote, 0f, 0f));
            // The pauldron pivot is turned -0.42*cote about z. Its pos is overwritten to 0.02*cote
            // after creation. Its scale is male (1.06, 1.04, 1.06)*0.95 ≈ (1.007, 0.988, 1.007) or
            // female (0.855, 0.9025, 0.855). habiller toggles it through nd_epaules.
            J.N(C.mo, epaulette).rot.z = -0.42f * cote;
            noter(C.nd_epaules, epaulette);
            J.N(C.mo, epaulette).ech = J.mul3(J.V3(1f - 0.10f * femme + 0.06f * masc, 1f - 0.05f * femme + 0.04f * masc, 1f - 0.10f * femme + 0.06f * masc), 0.95f);
            J.N(C.mo, epaulette).pos = J.V3(0.02f * cote, -0.004f, 0f);
            noter(C.nd_domes, J.mo_piece(C.mo, epaulette, m_dome, mt_bottes, J.V3(0f, 0.02f, 0f)));
            int i_p;
            // Plates 0 and 1 with their edgings go to nd_ep_p1 and plate 2 to nd_ep_p2. Each plate
            // sits 0.030 lower and 0.004*cote further out than the one before.
            for (i_p = 0; i_p < 3; i_p++) {
                v3 dec = J.V3(0.004f * cote * i_p, -0.030f * i_p, 0f);
                C_archer.Noeuds liste = (i_p < 2) ? C.nd_ep_p1 : C.nd_ep_p2;
                noter(liste, J.mo_piece(C.mo, epaulette, m_lames[i_p], mt_acier, dec));
                noter(liste, J.mo_piece(C.mo, epaulette, m_liseres[i_p], mt_or_double, dec));
            }
            int i_rivet;
            // The rivets use angles 0.35, 0.77 and 1.19. The direction is normalised, then
            // stretched by the dome radii 0.11, 0.075 and 0.10 and raised by the dome's 0.02
            // offset, so each rivet lands on the dome's surface.
            for (i_rivet = 0; i_rivet < 3; i_rivet++) {
                float angle = 0.350f + 0.420f * i_rivet;
                v3 dir = J.norm3(J.V3(J.sinf_(angle) * cote * 0.8f, 0.450f, J.cosf_(angle)));
                int rivet = J.mo_piece(C.mo, epaulette, m_clou, mt_or, J.V3(dir.x * 0.11f, 0.02f + dir.y * 0.075f, dir.z * 0.10f));
                noter(C.nd_ep_p1, rivet);
            }
            int c_crete_ep = J.mo_piece(C.mo, epaulette, m_ep, mt_acier, J.V3(0.010f * cote, 0.085f, 0f));
            J.N(C.mo, c_crete_ep).rot.z = -0.15f * cote;
            noter(C.nd_ep_p2, c_crete_ep);
            noter(C.nd_ep_p2, J.mo_piece(C.mo, epaulette, m_ep_le, mt_or, J.V3(0.075f * cote, 0.045f, 0.060f)));
            // The elbow pivot is 0.3 below the shoulder, and the kneecap-like ball, forearm,
            // bracer, band, glove, plate, ring and elbow guard all hang from it. The band copies
            // the bracer's scale, the glove copies the forearm's, and the sleeve copies the upper
            // arm's. Each copy must therefore come after the scale it reads.
            int c_bras = J.mo_piece(C.mo, epaule, m_bras_haut, mt_vert, J.V3(0f, 0f, 0f));
            J.N(C.mo, c_bras).ech = J.V3(1.05f - 0.12f * femme + 0.12f * masc, 1f, 1.05f - 0.12f * femme + 0.12f * masc);
            int coude = J.mo_pivot(C.mo, epaule, J.V3(0f, -0.3f, 0f));
            int c_coude = J.mo_piece(C.mo, coude, m_coude, mt_peau_b, J.V3(0f, 0f, 0f));
            J.N(C.mo, c_coude).ech = J.V3(1f + 0.08f * masc, 1f, 1f + 0.08f * masc);
            int c_avant_bras = J.mo_piece(C.mo, coude, m_av_brass, mt_peau_b, J.V3(0f, 0f, 0f));
            J.N(C.mo, c_avant_bras).ech = J.V3(1.06f - 0.10f * femme + 0.10f * masc, 1f, 1.06f - 0.10f * femme + 0.10f * masc);
            int c_brassard = J.mo_piece(C.mo, coude, m_av_avant, mt_bottes, J.V3(0f, 0f, 0f));
            J.N(C.mo, c_brassard).ech = J.V3(1.07f + 0.10f * masc, 1f, 1.07f + 0.10f * masc);
            noter(C.nd_brassards, c_brassard);
            int c_bande = J.mo_piece(C.mo, coude, m_av_brn, mt_bottes, J.V3(0f, 0f, 0f));
            J.N(C.mo, c_bande).ech = J.N(C.mo, c_brassard).ech;
            noter(C.nd_brassards, c_bande);
            // The band is in both nd_brassards and nd_br_p1. The forearm plate, ring and elbow
            // guard are in nd_br_p2. The bracer and band alone take slot 4's colour.
            noter(C.nd_br_p1, c_bande);
            J.mo_lier(C.mo, c_bande, epaule, coude, J.V3(0f, 1f, 0f), 0.060f);
            int c_gant = J.mo_piece(C.mo, coude, m_bras, C.mt_gant, J.V3(0f, 0f, 0f));
            J.N(C.mo, c_gant).ech = J.N(C.mo, c_avant_bras).ech;
            noter(C.nd_gants, c_gant);
            int c_plaque = J.mo_piece(C.mo, coude, m_che, mt_acier, J.V3(0.012f * cote, -0.150f, 0f));
            J.N(C.mo, c_plaque).rot.y = cote * 1.25f;
            noter(C.nd_br_p2, c_plaque);
            noter(C.nd_br_p2, J.mo_piece(C.mo, coude, m_av_av, mt_or, J.V3(0f, -0.215f, 0f)));
            noter(C.nd_br_p2, J.mo_piece(C.mo, coude, m_poi, mt_acier, J.V3(0.012f * cote, 0f, -0.05f)));
            J.mo_lier(C.mo, c_bras, coude, coude, J.V3(0f, -1f, 0f), 0.060f);
            J.mo_lier(C.mo, c_bras, C.buste, epaule, J.V3(0f, 1f, 0f), 0.050f);
            int c_manche = J.mo_piece(C.mo, epaule, m_brass, mt_vert_fonce, J.V3(0f, 0f, 0f));
            J.N(C.mo, c_manche).ech = J.N(C.mo, c_bras).ech;
            J.mo_lier(C.mo, c_manche, coude, coude, J.V3(0f, -1f, 0f), 0.060f);
            J.mo_lier(C.mo, c_avant_bras, epaule, coude, J.V3(0f, 1f, 0f), 0.060f);
            J.mo_lier(C.mo, c_coude, epaule, coude, J.V3(0f, 1f, 0f), 0.040f);
            J.mo_lier(C.mo, c_brassard, epaule, coude, J.V3(0f, 1f, 0f), 0.060f);
            // Only the left arm gets a wrist pivot, poignet_g, built at the same offset the right
            // hand uses directly on its elbow. The bow and staff hang from that wrist. The hands
            // receive 0.85 on the left and 0.60 on the right as their fourth argument.
            if (cote > 0f) {
                C.poignet_g = J.mo_pivot(C.mo, coude, J.V3(0f, -0.275f, 0.004f));
                C_archer.construire_main(C.poignet_g, J.V3(0f, 0f, 0f), cote, 0.85f, mt_peau_b);
            } else {
                C_archer.construire_main(coude, J.V3(0f, -0.275f, 0.004f), cote, 0.60f, mt_peau_b);
            }
            if (cote > 0f) {
                C.epaule_g = epaule;
                C.coude_g = coude;
            } else {
                C.epaule_d = epaule;
                C.coude_d = coude;
            }
        }
        // The bow and staff share one origin under the left wrist. The staff is turned a quarter
        // turn about x. Nothing in this file hides either one.
        C.arc = J.mo_pivot(C.mo, C.poignet_g, J.V3(-0.024f, -0.066f, 0f));
        C.baton = J.mo_pivot(C.mo, C.poignet_g, J.V3(-0.024f, -0.066f, 0f));
        J.N(C.mo, C.baton).rot.x = Mathf.PI / 2f;
        Materiau mt_nds = J.mat_motif(J.mat_tache(J.RVB(0.36f, 0.25f, 0.15f), 18f, 0.35f, true), 2, 5f);
        Materiau mt_cri = J.mat_simple(J.RVB(0.70f, 0.90f, 1.00f));
        mt_cri.emission = J.RVB(0.30f, 0.62f, 1.00f);
        mt_cri.brillant = true;
        Materiau mt_le = J.nouveau_mat(mt_cri);
        Materiau dm = J.mat_uni(J.RVB(0.28f, 0.55f, 0.20f));
        dm.double_face = true;
        // The staff has a shaft with a twisted wrap. Three branches are spaced 2π/3 apart, each
        // made of two segments that meet at height 0.77, radius 0.050, and close to radius 0.012
        // at 0.875. The upper segments are narrowed to 0.8 in x and z, keeping the y scale already
        // on the node. The leaves sit at 0.62, each turned by -en.
        Maillage m_ba_f = J.envoyer(J.PROFIL(10, 3, new float[][]{J.K(-1.06f, 0.012f, 0.012f, 0.012f, 0), J.K(-0.10f, 0.014f, 0.014f, 0.014f, 0), J.K(0.60f, 0.016f, 0.016f, 0.016f, 0), J.K(0.68f, 0.022f, 0.022f, 0.022f, 0)}));
        J.mo_piece(C.mo, C.baton, m_ba_f, mt_nds, J.V3(0f, 0f, 0f));
        Maillage m_ba_tor = J.envoyer(C_archer.c_torsade(-1.04f, 0.66f, 3.2f, 0.012f, 0.0105f, 3));
        J.mo_piece(C.mo, C.baton, m_ba_tor, mt_nds, J.V3(0f, 0f, 0f));
        Maillage m_branche = J.envoyer(J.c_cylindre(0.012f, 0.007f, 1f, 6, true));
        int i_branche;
        for (i_branche = 0; i_branche < 3; i_branche++) {
            float en = i_branche * (Mathf.PI * 2f) / 3f;
            int branche_bas = J.mo_piece(C.mo, C.baton, m_branche, mt_nds, J.V3(0f, 0f, 0f));
            J.mo_segment(C.mo, branche_bas, J.V3(J.cosf_(en) * 0.022f, 0.66f, J.sinf_(en) * 0.022f), J.V3(J.cosf_(en + 0.60f) * 0.050f, 0.77f, J.sinf_(en + 0.60f) * 0.05f));
            int branche_haut = J.mo_piece(C.mo, C.baton, m_branche, mt_nds, J.V3(0f, 0f, 0f));
            J.mo_segment(C.mo, branche_haut, J.V3(J.cosf_(en + 0.60f) * 0.050f, 0.77f, J.sinf_(en + 0.60f) * 0.05f), J.V3(J.cosf_(en + 1.10f) * 0.012f, 0.875f, J.sinf_(en + 1.10f) * 0.012f));
            J.N(C.mo, branche_haut).ech = J.V3(0.8f, J.N(C.mo, branche_haut).ech.y, 0.8f);
            int feuille = J.mo_piece(C.mo, C.baton, J.envoyer(J.c_ellipsoide(0.02f, 0.006f, 0.04f, 10)), dm, J.V3(J.cosf_(en + 1.20f) * 0.04f, 0.62f, J.sinf_(en + 1.20f) * 0.04f));
            J.N(C.mo, feuille).rot = J.V3(0.6f, -en, 0.3f);
        }
        // The pommel uses the emissive crystal material. baton_bout is a pivot at height 0.78,
        // inside the pommel's span.
        Maillage m_ba_pom = J.envoyer(J.PROFIL(6, 1, new float[][]{J.K(0.69f, 0.003f, 0.003f, 0.003f, 0f), J.K(0.735f, 0.028f, 0.028f, 0.028f, 0f), J.K(0.790f, 0.026f, 0.026f, 0.026f, 0f), J.K(0.850f, 0.003f, 0.003f, 0.003f, 0f)}));
        J.mo_piece(C.mo, C.baton, m_ba_pom, mt_le, J.V3(0f, 0f, 0f));
        C.baton_bout = J.mo_pivot(C.mo, C.baton, J.V3(0f, 0.78f, 0f));
        Materiau m_nerv = J.mat_uni(J.RVB(0.30f, 0.19f, 0.11f));
        m_nerv.brillant = true;
        int i_branche_arc;
        // Each of the two limbs chains six segments outward from the origin, each starting where
        // the last ended (prec). t = i/6, and the radius 0.019 - 0.008t tapers to 0.011 at the
        // tip. Each end point is (0, 0.2*t^1.6, ±0.62*t), so at t 0.5 it is about (0, 0.066,
        // ±0.31). Each segment uploads its own cylinder because its radius differs.
        for (i_branche_arc = 0; i_branche_arc < 2; i_branche_arc++) {
            float sens_arc = (i_branche_arc != 0) ? -1 : 1;
            v3 prec = J.V3(0f, 0f, 0f);
            int i_seg;
            for (i_seg = 1; i_seg <= 6; i_seg++) {
                float t_seg = i_seg / 6f;
                float rayon = 0.019f - 0.008f * t_seg;
                v3 suiv = J.V3(0f, 0.2f * J.powf_(t_seg, 1.6f), 0.62f * t_seg * sens_arc);
                int seg_arc = J.mo_piece(C.mo, C.arc, J.envoyer(J.c_cylindre(rayon, rayon, 1f, 8, true)), m_nerv, J.V3(0f, 0f, 0f));
                J.mo_segment(C.mo, seg_arc, prec, suiv);
                prec = suiv;
            }
        }
        J.mo_piece(C.mo, C.arc, J.envoyer(J.c_ellipsoide(0.025f, 0.025f, 0.07f, 16)), mt_bottes, J.V3(0f, 0f, 0f));
        Maillage m_cor = J.envoyer(J.c_cylindre(0.004f, 0.004f, 1f, 6, true));
        Materiau mt_corde = J.mat_uni(J.RVB(0.93f, 0.90f, 0.82f));
        // Both string pieces share one unit cylinder and sit at the origin with no segment set,
        // kept in C.corde_haut and C.corde_bas. The nocked arrow uses m_fleche and mt_fleche, is
        // turned half a turn about x, and starts hidden.
        C.corde_haut = J.mo_piece(C.mo, C.arc, m_cor, mt_corde, J.V3(0f, 0f, 0f));
        C.corde_bas = J.mo_piece(C.mo, C.arc, m_cor, mt_corde, J.V3(0f, 0f, 0f));
        C.fleche_encochee = J.mo_piece(C.mo, C.arc, m_fleche, mt_fleche, J.V3(0f, 0f, 0f));
        J.N(C.mo, C.fleche_encochee).rot.x = J.PI;
        J.N(C.mo, C.fleche_encochee).visible = false;
        // The sword hangs from the right elbow at -0.31. It has a grip, a pommel 0.1 up, a guard,
        // a blade centred at -0.43 with a narrower strip over it, and a point at -0.8. The point
        // is a four-sided cone turned over by PI and a quarter of PI about y, then flattened to
        // 0.3 in z.
        C.epee = J.mo_pivot(C.mo, C.coude_d, J.V3(0f, -0.31f, 0.02f));
        Materiau mt_lame_base = J.mat_simple(J.RVB(0.78f, 0.80f, 0.84f));
        mt_lame_base.brillant = true;
        mt_lame_base.motif = 3;
        mt_lame_base.motif_echelle = 30f;
        Materiau mt_lame = J.nouveau_mat(mt_lame_base);
        J.mo_piece(C.mo, C.epee, J.envoyer(J.c_cylindre(0.018f, 0.018f, 0.17f, 8, true)), mt_cuir_fonce, J.V3(0f, 0f, 0f));
        J.mo_piece(C.mo, C.epee, J.envoyer(J.c_ellipsoide(0.028f, 0.028f, 0.028f, 12)), mt_or, J.V3(0f, 0.1f, 0f));
        J.mo_piece(C.mo, C.epee, J.envoyer(J.c_boite(J.V3(0.2f, 0.032f, 0.045f))), mt_or, J.V3(0f, -0.095f, 0f));
        J.mo_piece(C.mo, C.epee, J.envoyer(J.c_boite(J.V3(0.054f, 0.64f, 0.013f))), mt_lame, J.V3(0f, -0.43f, 0f));
        J.mo_piece(C.mo, C.epee, J.envoyer(J.c_boite(J.V3(0.012f, 0.58f, 0.016f))), mt_acier, J.V3(0f, -0.41f, 0f));
        int pointe = J.mo_piece(C.mo, C.epee, J.envoyer(J.c_cylindre(0.04f, 0f, 0.1f, 4, true)), mt_lame, J.V3(0f, -0.8f, 0f));
        J.N(C.mo, pointe).rot = J.V3(J.PI, 0.7853982f, 0f);
        J.N(C.mo, pointe).ech = J.V3(1f, 1f, 0.3f);
        // The shield hangs from the left elbow. It has a rim disc of radius 0.31, a face of 0.29
        // raised 0.002, a band across it and a boss. Ten studs sit 36° apart on the 0.29 circle:
        // stud 0 at (0.29, 0.022, 0) and stud 5 at about (-0.29, 0.022, 0).
        C.ecu = J.mo_pivot(C.mo, C.coude_g, J.V3(0.075f, -0.160f, 0.010f));
        Materiau mt_ecr = MT(0.16f, 0.28f, 0.55f, 1, 3f);
        J.mo_piece(C.mo, C.ecu, J.envoyer(J.c_cylindre(0.31f, 0.31f, 0.035f, 32, true)), mt_bottes, J.V3(0f, 0f, 0f));
        J.mo_piece(C.mo, C.ecu, J.envoyer(J.c_cylindre(0.29f, 0.29f, 0.04f, 32, true)), mt_ecr, J.V3(0f, 0.002f, 0f));
        Materiau mt_ecb = MT(0.85f, 0.7f, 0.25f, 1, 3f);
        J.mo_piece(C.mo, C.ecu, J.envoyer(J.c_boite(J.V3(0.07f, 0.042f, 0.58f))), mt_ecb, J.V3(0f, 0.003f, 0f));
        J.mo_piece(C.mo, C.ecu, J.envoyer(J.c_calotte(0.07f, 0.05f, 0.07f, 0f, 1.6f, 20)), mt_acier, J.V3(0f, 0.02f, 0f));
        Maillage m_on = J.envoyer(J.c_ellipsoide(0.012f, 0.012f, 0.012f, 8));
        int i_clou;
        for (i_clou = 0; i_clou < 10; i_clou++) {
            float angle_c = i_clou * (Mathf.PI * 2f) / 10f;
            J.mo_piece(C.mo, C.ecu, m_on, mt_acier, J.V3(J.cosf_(angle_c) * 0.29f, 0.022f, J.sinf_(angle_c) * 0.29f));
        }
    }
    // Habille le corps C : pièces montrées selon les objets portés (12 emplacements) et la
    // classe, détails selon le rang de l'objet (palier_de), teinte prise à l'objet.
    static void habiller(int[] equipement_porte) {
        // Returns without change when the node table does not reach the index in C.pv_capuchon.
        // This guard checks that index before any J.N lookup on it here or in habiller_classe.
        if (C.mo.n.n <= C.pv_capuchon) return;
        DefObjet[] o = new DefObjet[12];
        // Slots past the end of equipement_porte, or all twelve when it is null, become null,
        // meaning nothing is worn there. The slots read below are 0 head, 1 neck, 2 shoulders, 3
        // tunic colour, 4 bracers, 5 gloves, 6 belt, 7 leg colour and 8 boots.
        for (int e = 0; e < 12; e++) o[e] = equipement_porte != null && e < equipement_porte.Length ? C_objets.objet(equipement_porte[e]) : null;
        // montrer sets one node's visible flag; liste applies it to the first nb indices of a
        // Noeuds list.
        void montrer(int i, bool v) { J.N(C.mo, i).visible = v; }
        void liste(Noeuds l, bool v) { for (int k = 0; k < l.nb; k++) montrer(l.n[k], v); }
        // la teinte rapporte la couleur de l'objet à celle de la matière
        v3 rapport(v3 c, v3 b) { return J.V3(c.x / J.maxf(b.x, 0.02f), c.y / J.maxf(b.y, 0.02f), c.z / J.maxf(b.z, 0.02f)); }
        // An empty list returns before n[0] is read. A null object writes (1, 1, 1) to every node.
        // Otherwise, one ratio is computed against the first node's material and written to every
        // node of the list. Each base channel is held at no less than 0.02, so a zero channel
        // cannot divide by zero. For example, colour (0.5, 0.2, 0.1) over a base teinte (0.15,
        // 0.42, 0.18) gives about (3.33, 0.476, 0.556).
        void teindre(Noeuds l, DefObjet d, bool accent) {
            if (l.nb == 0) return;
            v3 t = d == null ? J.V3(1f, 1f, 1f) : rapport(accent ? d.accent : d.coul, J.N(C.mo, l.n[0]).mat.teinte);
            for (int k = 0; k < l.nb; k++) J.N(C.mo, l.n[k]).teinte = t;
        }
        // la tête : casque ouvert, heaume fermé sur un camail, ou capuchon d'étoffe
        DefObjet tete = o[0];
        // Headgear counts as metal when its matiere is 3 or more; any other headgear counts as
        // cloth. The closed helm is recognised only by a name starting with "Heaume", compared
        // ordinally.
        bool metal = tete != null && tete.matiere >= 3, etoffe = tete != null && !metal;
        bool heaume = metal && tete.nom.StartsWith("Heaume", System.StringComparison.Ordinal);
        // For metal headgear, pv_casque is shown along with exactly one of its children: pv_heaume
        // with the mail coif, or pv_casque_ouvert. With cloth headgear or none, all four nodes are
        // hidden.
        montrer(C.pv_casque, metal); montrer(C.pv_heaume, heaume); montrer(C.pv_casque_ouvert, metal && !heaume); montrer(C.pv_camail, heaume);
        // The crest and plumes are in both nd_ca_p2 and nd_casque, so their visibility depends on
        // the tier while their colour follows the helmet.
        liste(C.nd_ca_p1, palier_de(tete) >= 1); liste(C.nd_ca_p2, palier_de(tete) >= 2);
        teindre(C.nd_casque, tete, false); teindre(C.nd_casque_gemme, tete, true);
        // The full hair shows only when the head slot is empty. The tucked hair shows only under
        // the open helmet, so the closed helm and the cloth hood both hide all hair.
        montrer(C.cheveux, tete == null); montrer(C.pv_cheveux_tasses, metal && !heaume);
        // habiller_classe must run after pv_capuchon's flag is set here, because it shows the
        // archer's lowered hood only while that node is hidden.
        montrer(C.pv_capuchon, etoffe); habiller_classe();
        // cou, épaules, poignets, mains, taille, pieds
        montrer(C.pv_collier, o[1] != null); teindre(C.nd_chaine, o[1], false); teindre(C.nd_gemmes, o[1], true);
        // The pauldron pivots show with any slot-2 object, while the plate sets appear from tiers
        // 1 and 2. Only the domes are tinted, so the steel plates and gold rivets keep their own
        // materials.
        liste(C.nd_epaules, o[2] != null); liste(C.nd_ep_p1, palier_de(o[2]) >= 1); liste(C.nd_ep_p2, palier_de(o[2]) >= 2); teindre(C.nd_domes, o[2], false);
        // Bracers and bands show with any slot-4 object, and the tier lists add the band and then
        // the plate, ring and elbow guard. Only nd_brassards is tinted.
        liste(C.nd_brassards, o[4] != null); liste(C.nd_br_p1, palier_de(o[4]) >= 1); liste(C.nd_br_p2, palier_de(o[4]) >= 2);
        teindre(C.nd_brassards, o[4], false);
        liste(C.nd_gants, o[5] != null); teindre(C.nd_gants, o[5], false);
        // Band and buckle show together with a slot-6 object. The band takes the main colour and
        // the buckle the accent.
        liste(C.nd_bande, o[6] != null); liste(C.nd_boucle, o[6] != null); teindre(C.nd_bande, o[6], false); teindre(C.nd_boucle, o[6], true);
        // Boots and toes are mutually exclusive: boots show with a slot-8 object, toes without
        // one. In the loop after this line, bare feet are tinted toward C.mt_peau_archer's teinte
        // relative to the foot's own material, and booted feet are reset to white.
        liste(C.nd_bottes, o[8] != null); liste(C.nd_orteils, o[8] == null); teindre(C.nd_bottes, o[8], false);
        // sans bottes, les pieds sont nus : couleur de la peau
        for (int k = 0; k < C.nd_pieds.nb; k++) { Noeud n = J.N(C.mo, C.nd_pieds.n[k]); n.teinte = o[8] == null ? rapport(C.mt_peau_archer.teinte, n.mat.teinte) : J.V3(1f, 1f, 1f); }
        // torse, jambes et capuchon : les matières du corps prennent la couleur de l'objet
        for (int i = 0; i < C.mo.n.n; i++) {
            Noeud n = J.N(C.mo, i);
            // The slot is chosen by material identity: both tunic materials map to 3,
            // C.mt_chausses to 7 and C.mt_capuchon to 0. Any other material, or none, is skipped.
            // This way the torso, sleeves, skirt, bust, thighs, shins and hood follow their slot
            // whatever list they belong to.
            int e = n.mat == null ? -1 : n.mat == C.mt_tunique || n.mat == C.mt_tunique_fonce ? 3 : n.mat == C.mt_chausses ? 7 : n.mat == C.mt_capuchon ? 0 : -1;
            if (e < 0) continue;
            // An empty slot resets the node to white. The darker tunic scales the object colour by
            // 0.65 before the ratio so it stays darker than the main tunic. For colour (0.5, 0.2,
            // 0.1) over a base teinte (0.09, 0.28, 0.13), this gives (0.325, 0.13, 0.065) and then
            // about (3.61, 0.464, 0.5).
            n.teinte = o[e] == null ? J.V3(1f, 1f, 1f) : rapport(J.mul3(o[e].coul, n.mat == C.mt_tunique_fonce ? 0.65f : 1f), n.mat.teinte);
        }
    }
    // la classe du corps (A, l'état que animer lui donne à chaque image) : capuche de l'archer
    // sans capuchon d'étoffe, robe et mantelet du druide, charge de la cape (étoile, croix, croissant)
    static void habiller_classe() {
        // The class is clamped into 0..NB_CLASSES-1, so -2 becomes 0 and any value past the top
        // becomes NB_CLASSES - 1.
        int classe = J.MIN(J.MAX(A.classe, 0), NB_CLASSES - 1);
        void montrer(int i, bool v) { J.N(C.mo, i).visible = v; }
        // The archer's lowered hood appears only for the archer class and only when habiller has
        // left the cloth hood hidden.
        montrer(C.pv_capuche_archer, classe == CLASSE_ARCHER && !J.N(C.mo, C.pv_capuchon).visible);
        // The druid's mantelet group and both robe halves are shown together, only for the druid
        // class.
        montrer(C.pv_druide, classe == CLASSE_DRUIDE); montrer(C.pv_robe_av, classe == CLASSE_DRUIDE); montrer(C.pv_robe_ar, classe == CLASSE_DRUIDE);
        // Each charge pivot below NB_CLASSES is shown only when its index equals the clamped
        // class, so exactly one of them is visible. construire_modele creates three of them.
        for (int k = 0; k < NB_CLASSES; k++) montrer(C.pv_cape_charge[k], k == classe);
    }
}
