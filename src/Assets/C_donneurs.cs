using System;
using static J;

public static partial class C_donneurs
{
    // Six tâches par donneur.
    public class QueteD
    {
        public string titre, libelle;
        public int espece, chef;
        public int collecte;
        public int objectif;
        public int xp, objet, niveau;
        public string offre, cours, fin;
        public string lieu;
        public float zx, zz, zr;
        public int rendre_chez;

        public static implicit operator bool(QueteD x) => x != null;

        public QueteD() { }

        public QueteD(string p_titre = null, string p_libelle = null, int p_espece = 0,
                      int p_chef = 0, int p_collecte = 0, int p_objectif = 0, int p_xp = 0, int p_objet = 0, int p_niveau = 0,
                      string p_offre = null, string p_cours = null, string p_fin = null, string p_lieu = null,
                      float p_zx = 0f, float p_zz = 0f, float p_zr = 0f, int p_rendre_chez = 0)
        {
            if (p_titre is { }) titre = p_titre;
            if (p_libelle is { }) libelle = p_libelle;
            espece = p_espece; chef = p_chef; collecte = p_collecte; objectif = p_objectif; 
            xp = p_xp; objet = p_objet; niveau = p_niveau; 
            if (p_offre is { }) offre = p_offre; 
            if (p_cours is { }) cours = p_cours; 
            if (p_fin is { }) fin = p_fin; 
            if (p_lieu is { }) lieu = p_lieu; 
            zx = p_zx; zz = p_zz; zr = p_zr; 
            rendre_chez = p_rendre_chez;
        }

        public QueteD Clone() => (QueteD)MemberwiseClone();
    }

    public class DefDonneur
    {
        public string nom, court, metier, cle, ou, trop_tot, apres;
        public int nbq;
        public QueteD[] q = nouveaux<QueteD>(6);
        public v3 tunique, cape, cheveux, peau, iris;
        public int barbe; 
        public float longueur; 
        public int tenue;

        public static implicit operator bool(DefDonneur x) => x != null;

        public DefDonneur() { }

        public DefDonneur(string p_nom = null, string p_court = null, string p_metier = null,
                          string p_cle = null, string p_ou = null, string p_trop_tot = null, string p_apres = null,
                          int p_nbq = 0, QueteD[] p_q = null,
                          v3 p_tunique = default, v3 p_cape = default, v3 p_cheveux = default,
                          v3 p_peau = default, v3 p_iris = default, int p_barbe = 0, float p_longueur = 0f, int p_tenue = 0)
        {
            if (p_nom is { }) nom = p_nom; if (p_court is { }) court = p_court; 
            if (p_metier is { }) metier = p_metier; if (p_cle is { }) cle = p_cle; 
            if (p_ou is { }) ou = p_ou; if (p_trop_tot is { }) trop_tot = p_trop_tot; if (p_apres is { }) apres = p_apres; 
            nbq = p_nbq;
            if (p_q is { }) Array.Copy(p_q, q, Math.Min(p_q.Length, q.Length));
            tunique = p_tunique; 
            cape = p_cape; 
            cheveux = p_cheveux; 
            peau = p_peau; 
            iris = p_iris; 
            barbe = p_barbe; 
            longueur = p_longueur; 
            tenue = p_tenue;
        }

        public DefDonneur Clone() => (DefDonneur)MemberwiseClone();
    }

    public class Donneur
    {
        public Modele mo = new Modele();
        public int tete, corps;
        public Visage visage = new Visage();
        public Materiau cape, cheveux;
        public float temps, clignement, cligne_t;
        public int index, etat, compte;
        public bool construit;

        public static implicit operator bool(Donneur x) => x != null;

        public Donneur() { }

        public Donneur(Modele p_mo = null, int p_tete = 0, int p_corps = 0, Visage p_visage = null, Materiau p_cape = null,
                       Materiau p_cheveux = null, float p_temps = 0f, float p_clignement = 0f, float p_cligne_t = 0f,
                       int p_index = 0, int p_etat = 0, int p_compte = 0, bool p_construit = false)
        {
            if (p_mo is { }) mo = p_mo;
            tete = p_tete; 
            corps = p_corps; 
            if (p_visage is { }) visage = p_visage;
            if (p_cape is { }) cape = p_cape; 
            if (p_cheveux is { }) cheveux = p_cheveux;
            temps = p_temps; 
            clignement = p_clignement; 
            cligne_t = p_cligne_t;
            index = p_index; 
            etat = p_etat; 
            compte = p_compte; construit = p_construit;
        }

        public Donneur Clone() => (Donneur)MemberwiseClone();
    }
}
