/*
 * Keeps a client link to a game server: it parses the server address, sends this player's profile
 * and movement state as small binary packets, and turns received packets into remote players whose
 * bodies are animated, drawn and labelled. reseau_connecter opens the link. reseau_maj must then
 * run every frame to drain incoming packets, send timed updates and advance each remote player's
 * interpolation, and reseau_dessiner and reseau_etiquettes read that result. Every outgoing packet
 * is built in one shared memory stream, so entete, the field writes and envoyer must follow each
 * other with no other packet started in between. Each remote slot keeps a short time-stamped
 * history of states and is replayed slightly in the past, so motion stays smooth when packets
 * arrive unevenly. Plain data types for meshes, materials, instance groups and scene lighting are
 * declared alongside.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Sommet d'un maillage : position, normale, couleur.
/// </summary>
public struct Sommet
{
    public v3 pos;
    public v3 nor;
    public v3 col;

    public Sommet(v3 p, v3 n, v3 c)
    {
        pos = p;
        nor = n;
        col = c;
    }
}

/// <summary>
/// Sommets et indices en cours de construction.
/// </summary>
public class Construction
{
    public Tab<Sommet> s = new Tab<Sommet>();
    public Tab<uint>   i = new Tab<uint>();
}

public class Maillage
{
    public Mesh     mesh;
    public Sommet[] cpu;
    public int      nb_sommets;
    public int[]    tris;

    /// <summary>
    /// Lets a Maillage reference be tested directly in a condition; it is true exactly when the
    /// reference is not null.
    /// </summary>
    public static implicit operator bool(Maillage m)
    {
        return m != null;
    }
}

public class Groupe
{
    public Maillage    m;
    public Materiau    mat;
    public Matrix4x4[] mat_inst;
    public Vector4[]   coul;
    public int         nb;
    public int[]       case_debut;
    public int[]       case_nb;
    public v3[]        case_centre;
    public float[]     case_rayon;
    public int         nb_cases;
    public float       portee;
}

public class Materiau
{
    public float bruit_echelle;
    public float bruit_force;
    public float bruit_etirement;
    public float enveloppe;
    public v3    emission;
    public bool  repere_objet;
    public bool  double_face;
    public bool  sans_ombre_portee;
    public bool  sans_eclairage;
    public bool  eau;
    public bool  brillant;
    public bool  personnage;
    public bool  cheveux;
    public bool  peau;
    public int   motif;
    public float motif_echelle;
    public bool  souple;
    public float souple_haut;
    public float souple_long;
    public v3    balancement;
    public v3    flottement;
    public float rugosite;
    public int   vegetal;
    public float vent;
    public int   surface;
    public float mousse;
    public bool  sol;
    public float translucide;
    public int   tex;
    public float tex_echelle;
    public float tex_relief;
    public float tex_teinte;
    public bool  tex_archi;
    public int   qualite;
    public bool  mailles;
    public bool  sans_ao;
    public bool  abri;
    public v3    teinte = new v3(1f, 1f, 1f);
    public float alpha  = 1f;

    internal Material u;
    internal bool     transparent_u;
    internal int      image_sync = -1;

    public static implicit operator bool(Materiau m)
    {
        return m != null;
    }

    /// <summary>
    /// Copie du matériau, sans le matériau Unity associé.
    /// </summary>
    public Materiau Clone()
    {
        // MemberwiseClone copies every field, including the reference in u. Clearing u and setting
        // image_sync back to its initial -1 keeps the copy from sharing the original's Unity
        // material.
        Materiau copie = (Materiau)MemberwiseClone();
        copie.u = null;
        copie.image_sync = -1;
        return copie;
    }
}

// Un feu de l'image : position, couleur (linéaire) et portée.
public struct Lumiere { public v3 pos, col; public float portee; }

// Une copie d'un maillage dans un groupe : sa transformation et sa couleur.
public struct Instance { public Matrix4x4 modele; public v4 couleur; }

public class Scene
{
    public v3    cam_pos;
    public v3    cam_cible;
    public v3    soleil_dir;
    public v3    soleil_col;
    public v3    ciel_haut;
    public v3    ciel_horizon;
    public v3    sol_ambiant;
    public v3    brume_col;
    public float brume_densite;
    public float occlusion;
    public v3    centre_ombre;
    public int   nb_feux;
    public float temps;
    public bool  photos;
    public float fov        = 50f;
    public float saturation = 1f;
    public float contraste  = 1f;
    public float exposition = 1f;
    /// <summary>
    /// The array always has 12 entries from construction on.
    /// </summary>
    public Lumiere[] feux   = new Lumiere[12];
}

/// <summary>
/// Jeu en ligne : connexion au serveur, envoi du profil et de l'état du joueur,
/// réception et interpolation des autres joueurs.
/// </summary>
public static class C_reseau
{
    private const int   PORT_BROCELIANDE    = 27950;
    /// <summary>
    /// Every outgoing packet starts with this 4-byte value, and recu ignores any packet that does
    /// not.
    /// </summary>
    private const uint  MAGIQUE_BROCELIANDE = 826495554u;
    private const int   MAX_JOUEURS         = 10;
    /// <summary>
    /// Only 11 equipment slots cross the network, while bodies use 12, so a remote body's twelfth
    /// slot is always 0.
    /// </summary>
    private const int   NB_EMPLACEMENTS     = 11;

    /// <summary>
    /// Types 1 to 3 are sent by this client; types 10 to 14 are the ones recu handles from the
    /// server.
    /// </summary>
    private const int   P_PROFIL    = 1;
    private const int   P_ETAT      = 2;
    private const int   P_AUREVOIR  = 3;
    private const int   P_ACCUEIL   = 10;
    private const int   P_COMPLET   = 11;
    private const int   P_ETATS     = 12;
    private const int   P_PROFIL_DE = 13;
    private const int   P_DEPART    = 14;

    /// <summary>
    /// Bit flags packed into the last byte of a state; for example, on the ground and charging
    /// gives 1 | 4 = 5.
    /// </summary>
    private const int   J_AU_SOL = 1;
    private const int   J_MORT   = 2;
    private const int   J_CHARGE = 4;

    /// <summary>
    /// Sizes follow the layouts: profile = 24 name bytes + 8 single bytes + 11 ushorts (22) = 54;
    /// state = 8 floats (32) + combo and flag bytes = 34; header = 4-byte magic + 1 type byte = 5.
    /// </summary>
    private const int   TAILLE_PROFIL = 54;
    private const int   TAILLE_ETAT   = 34;
    private const int   TAILLE_ENTETE = 5;
    /// <summary>
    /// Bounds on the playback delay that noter_etat keeps adjusting.
    /// </summary>
    private const int   NB_INSTANTS   = 16;
    private const float RETARD_MIN    = 0.08f;
    private const float RETARD_MAX    = 0.3f;

    /// <summary>
    /// en_ligne is true from a successful reseau_connecter until disconnection or a "full" reply;
    /// connecte becomes true only once the server's welcome packet arrives.
    /// </summary>
    private static bool   en_ligne;
    private static bool   connecte;
    private static uint   ip_serveur;
    /// <summary>
    /// Countdowns in seconds to the next profile and state send; reseau_connecter sets both to zero
    /// so the first reseau_maj sends a profile at once.
    /// </summary>
    private static float  t_profil;
    private static float  t_etat;
    private static float  depuis_recu;
    private static float  depuis_connexion;
    /// <summary>
    /// Clock advanced only by reseau_maj; every history time stamp and the playback time are
    /// measured on it.
    /// </summary>
    private static double horloge;
    private static uint   sequence;

    /// <summary>
    /// Indexed directly by the player id byte the server sends; ids of MAX_JOUEURS or more are
    /// dropped before indexing.
    /// </summary>
    private static Distant[] distants        = J.nouveaux<Distant>(MAX_JOUEURS);
    private static int       port_serveur    = PORT_BROCELIANDE;
    /// <summary>
    /// -1 until the welcome packet; state, profile and departure entries carrying this id are
    /// skipped so the local player is never shown as a remote one.
    /// </summary>
    private static int       mon_id          = -1;
    private static string    statut          = "";
    private static string    adresse_serveur = "127.0.0.1";

    /// <summary>
    /// Shared by every send: the stream is emptied by entete and its bytes passed to the platform
    /// by envoyer. The 2048-byte buffer receives every incoming packet.
    /// </summary>
    private static readonly MemoryStream flux   = new MemoryStream(512);
    private static readonly BinaryWriter ecrit  = new BinaryWriter(flux);
    private static readonly byte[]       tampon = new byte[2048];

    public static bool reseau_en_ligne()
    {
        return en_ligne;
    }

    public static bool reseau_connecte()
    {
        return connecte;
    }

    public static string reseau_statut()
    {
        return statut;
    }

    public static string reseau_adresse()
    {
        return adresse_serveur;
    }

    public static int reseau_nb_joueurs()
    {
        // Counts the local player when connected, plus each remote slot that is active and has
        // received a profile.
        int nb = connecte ? 1 : 0;
        for (int j = 0; j < MAX_JOUEURS; j++)
        {
            if (distants[j].actif && distants[j].profil_ok)
                nb++;
        }
        return nb;
    }

    private static void entete(int type)
    {
        // Cutting the length to zero drops the previous packet's bytes; the next five bytes
        // written form the header.
        flux.SetLength(0L);
        ecrit.Write(MAGIQUE_BROCELIANDE);
        ecrit.Write((byte)type);
    }

    private static void envoyer()
    {
        ecrit.Flush();
        // GetBuffer can be longer than the data written, so the length is taken from flux.Length.
        J.plat_reseau_envoyer(ip_serveur, port_serveur, flux.GetBuffer(), (int)flux.Length);
    }

    private static void oublier(int index)
    {
        // The slot's body is released before the slot is replaced. The new Distant brings back an
        // empty history and the default interval and delay.
        Distant distant = distants[index];
        if (distant.corps != null)
            C_archer.corps_liberer(distant.corps);
        distants[index] = new Distant();
    }

    /// <summary>
    /// Lit "hôte" ou "hôte:port".
    /// </summary>
    private static bool lire_adresse(string texte, out uint ip, out int port)
    {
        ip = 0u;
        port = PORT_BROCELIANDE;
        // A null input is treated as empty text, which then fails as an empty host.
        texte = (texte ?? "").Trim();
        string hote = texte;
        int deux_points = texte.IndexOf(':');
        if (deux_points >= 0)
        {
            hote = texte.Substring(0, deux_points);
            int valeur = 0;
            // Digits are read up to the first non-digit, so ":1234" and ":1234x" both give 1234.
            for (int k = deux_points + 1; k < texte.Length && texte[k] >= '0' && texte[k] <= '9'; k++)
                valeur = valeur * 10 + (texte[k] - '0');
            // A zero, missing or too large port keeps the default PORT_BROCELIANDE.
            if (valeur > 0 && valeur < 65536)
                port = valeur;
        }
        hote = hote.Trim();
        if (hote.Length == 0)
            return false;
        // "localhost" gets a fixed address value without going through the resolver.
        if (hote == "localhost")
        {
            ip = 2130706433u;
            return true;
        }
        return J.plat_resoudre(hote, out ip);
    }

    public static void reseau_connecter(string adresse)
    {
        // Ends any earlier session first, so its goodbye is sent and all remote slots are cleared
        // before the new address is used.
        reseau_deconnecter();
        adresse_serveur = adresse;
        // On a bad address or an unavailable network, en_ligne stays false and only statut
        // explains why.
        if (!lire_adresse(adresse, out ip_serveur, out port_serveur))
        {
            statut = J.fmt("Adresse inconnue : %s", adresse);
            return;
        }
        if (!J.plat_reseau_ouvrir())
        {
            statut = "Réseau indisponible sur cet ordinateur.";
            return;
        }
        en_ligne = true;
        connecte = false;
        mon_id = -1;
        t_profil = 0f;
        t_etat = 0f;
        depuis_recu = 0f;
        depuis_connexion = 0f;
        statut = J.fmt("Connexion à %s…", adresse);
        J.journal("Connexion au serveur %s.", adresse);
        // Stores the address in a "serveur" line, which reseau_init reads back at the next start.
        J.plat_ecrire_fichier("broceliande-reseau.txt", J.fmt("serveur %s\r\n", adresse_serveur));
    }

    public static void reseau_deconnecter()
    {
        if (en_ligne)
        {
            // The goodbye packet goes out twice, so the server still gets one if a single copy is
            // lost.
            for (int essai = 0; essai < 2; essai++)
            {
                entete(P_AUREVOIR);
                envoyer();
            }
            J.journal("Déconnecté du serveur.");
        }
        for (int j = 0; j < MAX_JOUEURS; j++)
            oublier(j);
        // Runs even when not online, so every slot is released and the platform network is closed
        // either way.
        en_ligne = connecte = false;
        mon_id = -1;
        statut = "";
        J.plat_reseau_fermer();
    }

    public static void reseau_init()
    {
        string contenu = J.plat_lire_fichier("broceliande-reseau.txt");
        if (!string.IsNullOrEmpty(contenu))
        {
            // Reads the "serveur" key from the file that reseau_connecter writes; an empty value
            // keeps the default address.
            string serveur = C_sauvegarde.sauvegarde_texte(contenu, "serveur");
            if (serveur.Length > 0)
                adresse_serveur = serveur;
        }
    }

    private static void ecrire_profil()
    {
        // The name is at most 23 bytes in a 24-byte zero-filled field, so it always ends with a
        // zero byte, which lire_profil stops at.
        byte[] nom = new byte[24];
        byte[] octets = Encoding.UTF8.GetBytes(J.archer.nom ?? "");
        Array.Copy(octets, nom, Math.Min(octets.Length, 23));
        ecrit.Write(nom);
        ecrit.Write((byte)J.archer.classe);
        ecrit.Write((byte)C_archer.apparence.femme);
        ecrit.Write((byte)C_archer.apparence.peau);
        ecrit.Write((byte)C_archer.apparence.yeux);
        ecrit.Write((byte)C_archer.apparence.cheveux);
        ecrit.Write((byte)C_archer.apparence.longueur);
        ecrit.Write((byte)C_archer.apparence.barbe);
        ecrit.Write((byte)J.archer.niveau);
        for (int e = 0; e < NB_EMPLACEMENTS; e++)
            ecrit.Write((ushort)(e < 12 ? C_objets.equipement[e] : 0));
    }

    private static void envoyer_profil()
    {
        entete(P_PROFIL);
        ecrire_profil();
        envoyer();
    }

    private static void envoyer_etat()
    {
        entete(P_ETAT);
        // Packet: 5-byte header, 4-byte sequence, then the 34-byte state that lire_etat reads: 8
        // floats, combo and flag byte, 43 bytes in all.
        ecrit.Write(sequence++);
        ecrit.Write(J.archer.pos.x);
        ecrit.Write(J.archer.pos.y);
        ecrit.Write(J.archer.pos.z);
        ecrit.Write(J.archer.cap);
        ecrit.Write(J.archer.allure);
        ecrit.Write(J.archer.visee);
        ecrit.Write(J.archer.attaque);
        ecrit.Write(J.archer.tourbillon);
        ecrit.Write((byte)J.archer.combo);
        ecrit.Write((byte)((J.archer.au_sol ? J_AU_SOL : 0) | (J.archer.mort ? J_MORT : 0) | (J.archer.charge_t > 0f ? J_CHARGE : 0)));
        envoyer();
    }

    private static Profil lire_profil(byte[] donnees, int offset)
    {
        Profil profil = new Profil();
        int longueur = 0;
        // Scans at most 23 bytes for the zero that ends the name, so a missing terminator still
        // stops inside the field.
        while (longueur < 23 && donnees[offset + longueur] != 0)
            longueur++;
        profil.nom = Encoding.UTF8.GetString(donnees, offset, longueur);
        // Skips the whole 24-byte name field, whatever the name's length.
        offset += 24;
        profil.classe   = donnees[offset++];
        profil.femme    = donnees[offset++];
        profil.peau     = donnees[offset++];
        profil.yeux     = donnees[offset++];
        profil.cheveux  = donnees[offset++];
        profil.coiffure = donnees[offset++];
        profil.barbe    = donnees[offset++];
        profil.niveau   = donnees[offset++];
        for (int e = 0; e < NB_EMPLACEMENTS; e++)
        {
            profil.equipement[e] = BitConverter.ToUInt16(donnees, offset);
            offset += 2;
        }
        return profil;
    }

    private static EtatJoueur lire_etat(byte[] donnees, int offset)
    {
        // Offsets match envoyer_etat's layout after its sequence number: floats at 0 to 28, combo
        // at 32, flags at 33.
        return new EtatJoueur
        {
            x          = BitConverter.ToSingle(donnees, offset),
            y          = BitConverter.ToSingle(donnees, offset + 4),
            z          = BitConverter.ToSingle(donnees, offset + 8),
            cap        = BitConverter.ToSingle(donnees, offset + 12),
            vitesse    = BitConverter.ToSingle(donnees, offset + 16),
            visee      = BitConverter.ToSingle(donnees, offset + 20),
            attaque    = BitConverter.ToSingle(donnees, offset + 24),
            tourbillon = BitConverter.ToSingle(donnees, offset + 28),
            combo      = donnees[offset + 32],
            drapeaux   = donnees[offset + 33]
        };
    }

    private static Apparence apparence_de(Profil p)
    {
        return new Apparence(J.MIN(p.femme, 1), J.MIN(p.peau, 5), J.MIN(p.cheveux, 6), J.MIN(p.coiffure, 2), J.MIN(p.barbe, 2), J.MIN(p.yeux, 4));
    }

    private static void maj_corps(Distant d)
    {
        Apparence apparence = apparence_de(d.profil);
        // Builds a 12-slot list from the 11 received slots. Any id whose object is unknown, or
        // whose type does not fit that slot, becomes 0, so a body only wears objects that fit.
        int[] equipement = new int[12];
        for (int e = 0; e < 12; e++)
        {
            equipement[e] = e < NB_EMPLACEMENTS ? d.profil.equipement[e] : 0;
            if (C_objets.objet(equipement[e]) == null || C_objets.objet(equipement[e]).type != C_objets.emplacement_type(e))
                equipement[e] = 0;
        }
        // Compares with the equipment the body currently wears, as recorded in eq_corps.
        bool meme_equipement = true;
        for (int e = 0; e < 12; e++)
        {
            if (equipement[e] != d.eq_corps[e])
                meme_equipement = false;
        }
        // A new or changed appearance needs a fresh body. Equipment-only changes re-dress the
        // existing body, and identical data changes nothing.
        if (d.corps == null || !apparence.Egale(d.ap_corps))
        {
            if (d.corps != null)
                C_archer.corps_liberer(d.corps);
            d.corps = C_archer.corps_creer(apparence, equipement);
            d.ap_corps = apparence;
            Array.Copy(equipement, d.eq_corps, 12);
        }
        else if (!meme_equipement)
        {
            C_archer.corps_habiller(d.corps, equipement);
            Array.Copy(equipement, d.eq_corps, 12);
        }
        d.anim.classe = J.MIN(d.profil.classe, C_archer.NB_CLASSES - 1);
    }

    private static void recu(byte[] donnees, int taille)
    {
        // Packets shorter than the header, or without the magic value, are dropped before any
        // state changes.
        if (taille < TAILLE_ENTETE)
            return;
        if (BitConverter.ToUInt32(donnees, 0) != MAGIQUE_BROCELIANDE)
            return;
        // Any packet with the right magic value resets the silence timer, whatever its type.
        depuis_recu = 0f;
        switch (donnees[4])
        {
            case P_ACCUEIL:
            {
                // Needs 7 bytes, though only the id at byte 5 is read.
                if (taille < 7)
                    return;
                // Only the first welcome sets the id and status; repeats are ignored.
                if (!connecte)
                {
                    connecte = true;
                    mon_id = donnees[5];
                    statut = J.fmt("En ligne sur %s", adresse_serveur);
                    C_hud.hud_annoncer(J.fmt("Connecté à Brocéliande (%s)", adresse_serveur), 2.5f);
                    J.journal("Connecté au serveur (joueur %d).", mon_id);
                }
                break;
            }
            case P_COMPLET:
            {
                statut = "Le serveur est complet (10 joueurs).";
                C_hud.hud_annoncer("Le serveur est complet (10 joueurs).", 3f);
                // Closes the link and clears en_ligne, which reseau_maj checks after its receive
                // loop, so nothing more is sent.
                en_ligne = false;
                J.plat_reseau_fermer();
                break;
            }
            case P_PROFIL_DE:
            {
                // The id is at byte 5 and the 54-byte profile starts at byte 6.
                if (taille < 6 + TAILLE_PROFIL)
                    return;
                int id = donnees[5];
                if (id >= MAX_JOUEURS || id == mon_id)
                    return;
                Distant distant = distants[id];
                // The join announcement and sound play only when the slot had no profile yet;
                // later profile refreshes stay silent.
                bool nouveau = !distant.actif || !distant.profil_ok;
                distant.actif = true;
                distant.profil = lire_profil(donnees, 6);
                distant.profil_ok = true;
                maj_corps(distant);
                if (nouveau)
                {
                    C_hud.hud_annoncer(J.fmt("%s a rejoint Brocéliande.", distant.profil.nom), 2.5f);
                    C_son.son_interface(14, 0.4f);
                }
                break;
            }
            case P_ETATS:
            {
                // Byte 9 holds the entry count and entries start at byte 10, each an id byte plus
                // 34 state bytes. With 80 bytes, entry 0 needs 45 and entry 1 needs 80, so two
                // entries are read.
                int nb = taille >= 10 ? donnees[9] : 0;
                for (int k = 0; k < nb && k < MAX_JOUEURS && 10 + (k + 1) * (TAILLE_ETAT + 1) <= taille; k++)
                {
                    int debut = 10 + k * (TAILLE_ETAT + 1);
                    int id = donnees[debut];
                    if (id >= MAX_JOUEURS || id == mon_id)
                        continue;
                    Distant distant = distants[id];
                    distant.actif = true;
                    distant.dernier = lire_etat(donnees, debut + 1);
                    // The first state places the player directly at its position, with no motion
                    // from the origin.
                    if (!distant.a_etat)
                    {
                        distant.pos = J.V3(distant.dernier.x, distant.dernier.y, distant.dernier.z);
                        distant.cap = distant.dernier.cap;
                        distant.anim.pos = distant.pos;
                    }
                    distant.a_etat = true;
                    noter_etat(distant, distant.dernier);
                }
                break;
            }
            case P_DEPART:
            {
                if (taille < 6)
                    return;
                int id = donnees[5];
                if (id >= MAX_JOUEURS || id == mon_id)
                    return;
                // The leave message needs a known name; the slot is cleared either way.
                if (distants[id].profil_ok)
                    C_hud.hud_annoncer(J.fmt("%s a quitté Brocéliande.", distants[id].profil.nom), 2f);
                oublier(id);
                break;
            }
        }
    }

    private static bool meme_etat(EtatJoueur a, EtatJoueur b)
    {
        // Exact comparison of every field; noter_etat uses it to drop a repeat of the newest
        // state.
        return a.x == b.x && a.y == b.y && a.z == b.z && a.cap == b.cap && a.vitesse == b.vitesse
            && a.visee == b.visee && a.attaque == b.attaque && a.tourbillon == b.tourbillon
            && a.combo == b.combo && a.drapeaux == b.drapeaux;
    }

    private static v3 pos_de(EtatJoueur e)
    {
        return J.V3(e.x, e.y, e.z);
    }

    private static void ajouter_instant(Distant d, EtatJoueur e, double t)
    {
        // With a full history, the oldest entry is shifted out, so the newest 16 states are kept
        // in time order.
        if (d.nb_inst == NB_INSTANTS)
        {
            Array.Copy(d.inst, 1, d.inst, 0, NB_INSTANTS - 1);
            Array.Copy(d.t_inst, 1, d.t_inst, 0, NB_INSTANTS - 1);
            d.nb_inst--;
        }
        d.inst[d.nb_inst] = e;
        d.t_inst[d.nb_inst] = t;
        d.nb_inst++;
    }

    /// <summary>
    /// Range un état reçu dans l'historique, avec une date estimée pour l'interpolation.
    /// </summary>
    private static void noter_etat(Distant d, EtatJoueur e)
    {
        // Each state gets a playback time near its arrival time, adjusted so spacing follows the
        // player's motion. intervalle tracks the usual gap between packets, and retard follows it
        // as the playback delay.
        double maintenant = horloge;
        if (d.nb_inst > 0)
        {
            EtatJoueur dernier = d.inst[d.nb_inst - 1];
            if (meme_etat(dernier, e))
                return;
            // A jump of more than 12 units clears the history and moves the player at once, so it
            // is not shown sliding across the gap.
            if (J.len3(J.sub3(pos_de(e), pos_de(dernier))) > 12f)
            {
                d.nb_inst = 0;
                d.pos = pos_de(e);
                d.cap = e.cap;
                if (d.corps != null)
                    d.corps.cap_ok = false;
            }
        }
        if (d.nb_inst == 0)
        {
            ajouter_instant(d, e, maintenant);
            d.t_arrivee = maintenant;
            return;
        }
        double ecart = maintenant - d.t_arrivee;
        d.t_arrivee = maintenant;
        double t_precedent = d.t_inst[d.nb_inst - 1];
        // With intervalle 0.05, a gap over 0.2 s re-inserts the last state dated now - 0.05 before
        // the new one, so the player holds still and then moves, instead of drifting slowly over
        // the whole pause.
        if (ecart > 3f * d.intervalle + 0.05)
        {
            ajouter_instant(d, d.inst[d.nb_inst - 1], maintenant - d.intervalle);
            ajouter_instant(d, e, maintenant);
            return;
        }
        // Gaps of 4 ms or less leave intervalle alone. Others move it a tenth of the way toward
        // the gap, bounded to 0.02 to 0.25 s.
        if (ecart > 0.004)
            d.intervalle = J.lerpf(d.intervalle, J.clampf((float)ecart, 0.02f, 0.25f), 0.1f);
        EtatJoueur precedent = d.inst[d.nb_inst - 1];
        float vitesse_moy = 0.5f * (precedent.vitesse + e.vitesse);
        float distance = J.sqrtf_((e.x - precedent.x) * (e.x - precedent.x) + (e.z - precedent.z) * (e.z - precedent.z));
        double duree = d.intervalle;
        // Steady movement is spaced by distance over speed. Speeds 5 and 5.5 average 5.25 and
        // differ by 0.5, under 1.31; a 0.3-unit step gives 0.057 s, inside 0.025 to 0.1 when
        // intervalle is 0.05.
        if (vitesse_moy > 0.8f && distance > 0.01f && J.absf(precedent.vitesse - e.vitesse) < 0.25f * vitesse_moy)
            duree = J.clampf(distance / vitesse_moy, 0.5f * d.intervalle, 2f * d.intervalle);
        double t_prevu = t_precedent + duree;
        // The predicted time moves 5% toward the arrival time and is kept within 60 ms before and
        // 30 ms after it. It stays at least 5 ms after the previous stamp, so stamps keep
        // increasing.
        double t_instant = t_prevu + (maintenant - t_prevu) * 0.05;
        if (t_instant > maintenant + 0.03)
            t_instant = maintenant + 0.03;
        if (t_instant < maintenant - 0.06)
            t_instant = maintenant - 0.06;
        if (t_instant < t_precedent + 0.005)
            t_instant = t_precedent + 0.005;
        ajouter_instant(d, e, t_instant);
        // The delay moves slowly toward 1.5 × intervalle + 0.03, within RETARD_MIN and RETARD_MAX;
        // intervalle 0.05 gives 0.105, the default in Distant.
        d.retard = J.lerpf(d.retard, J.clampf(1.5f * d.intervalle + 0.03f, RETARD_MIN, RETARD_MAX), 0.05f);
    }

    private static float progression(float a0, float a1, float u, double depuis, float duree)
    {
        // Blends a 0-to-1 action progress between two states. Rising values are interpolated. A
        // value that falls or stops (a new or finished action) keeps advancing from a0 by elapsed
        // time over duree and turns to 0 at 1. A starting action ramps up from 0.
        if (a0 > 0f && a1 >= a0)
            return J.lerpf(a0, a1, u);
        if (a0 > 0f)
        {
            float valeur = a0 + (float)depuis / duree;
            return valeur >= 1f ? 0f : valeur;
        }
        if (a1 > 0f)
            return a1 * u;
        return 0f;
    }

    /// <summary>
    /// Interpole l'état d'un joueur distant à la date donnée.
    /// </summary>
    private static void etat_a(Distant d, double tr, Archer a, out v3 pos, out float cap)
    {
        // Needs at least one state in the history. reseau_maj adds one before calling when the
        // history is empty.
        int nb = d.nb_inst;
        EtatJoueur avant, apres;
        double t_avant, t_apres;
        // Before the first stamp, or with a single state, the first state is held. After the last
        // stamp, the last pair is used, so u can go past 1.
        if (nb == 1 || tr <= d.t_inst[0])
        {
            avant = apres = d.inst[0];
            t_avant = t_apres = d.t_inst[0];
        }
        else if (tr >= d.t_inst[nb - 1])
        {
            avant = d.inst[nb - 2];
            apres = d.inst[nb - 1];
            t_avant = d.t_inst[nb - 2];
            t_apres = d.t_inst[nb - 1];
        }
        else
        {
            int k = 0;
            // Finds the pair whose stamps surround tr; the search starts from the oldest entry.
            while (k < nb - 2 && d.t_inst[k + 1] <= tr)
                k++;
            avant = d.inst[k];
            apres = d.inst[k + 1];
            t_avant = d.t_inst[k];
            t_apres = d.t_inst[k + 1];
        }
        float u = t_apres > t_avant ? (float)((tr - t_avant) / (t_apres - t_avant)) : 1f;
        if (u < 0f)
            u = 0f;
        // Position may extrapolate up to 0.1 s past the newer state: with a 0.05 s pair, u_pos is
        // capped at 3. A dead player is never extrapolated.
        float u_pos = J.minf(u, 1f + (float)(0.1 / J.maxf((float)(t_apres - t_avant), 0.01f)));
        if ((apres.drapeaux & J_MORT) != 0 || (avant.drapeaux & J_MORT) != 0)
            u_pos = J.minf(u_pos, 1f);
        pos = J.lerp3(pos_de(avant), pos_de(apres), u_pos);
        // Heading and the other values use u capped at 1, so they never go beyond the newer state.
        cap = J.lerp_angle(avant.cap, apres.cap, J.minf(u, 1f));
        float u_borne = J.minf(u, 1f);
        a.vitesse = J.lerpf(avant.vitesse, apres.vitesse, u_borne);
        a.allure = a.vitesse;
        a.visee = J.lerpf(avant.visee, apres.visee, u_borne);
        double depuis = tr - t_avant;
        a.attaque = progression(avant.attaque, apres.attaque, u_borne, depuis, avant.combo == 2 ? 0.55f : 0.42f);
        // The older combo is kept while its attack is still running, that is, unless the newer
        // attack is active and lower, which marks a new attack.
        a.combo = avant.attaque > 0f && (!(apres.attaque > 0f) || !(apres.attaque < avant.attaque)) ? avant.combo : apres.combo;
        a.tourbillon = progression(avant.tourbillon, apres.tourbillon, u_borne, depuis, 0.6f);
        // Flags are not blended but taken from whichever state is nearer in time.
        EtatJoueur proche = u_borne < 0.5f ? avant : apres;
        a.au_sol = (proche.drapeaux & J_AU_SOL) != 0;
        a.mort = (proche.drapeaux & J_MORT) != 0;
        // Only the charging bit is sent, so a fixed 0.5 stands for any charge.
        a.charge_t = (proche.drapeaux & J_CHARGE) != 0 ? 0.5f : 0f;

        int perimes = 0;
        // States whose successor is already at or before tr are dropped. At least the last two
        // always remain, for the pair search and extrapolation.
        while (perimes < d.nb_inst - 2 && d.t_inst[perimes + 1] <= tr)
            perimes++;
        if (perimes > 0)
        {
            Array.Copy(d.inst, perimes, d.inst, 0, d.nb_inst - perimes);
            Array.Copy(d.t_inst, perimes, d.t_inst, 0, d.nb_inst - perimes);
            d.nb_inst -= perimes;
        }
    }

    public static void reseau_maj(float dt)
    {
        if (!en_ligne)
            return;
        // Advancing the clock before receiving dates new packets at this frame's time.
        horloge += dt;

        int lus;
        uint ip;
        int port;
        // Reads packets until the platform returns a negative count; packets from any address
        // other than the server are discarded.
        while ((lus = J.plat_reseau_recevoir(tampon, tampon.Length, out ip, out port)) >= 0)
        {
            if (ip == ip_serveur && port == port_serveur)
                recu(tampon, lus);
        }
        // A "full" reply inside the loop may have closed the link, so nothing more is sent or
        // animated.
        if (!en_ligne)
            return;

        depuis_recu += dt;
        depuis_connexion += dt;
        t_profil -= dt;
        t_etat -= dt;
        // States are only sent while neither the character list nor the creation screen is open;
        // profiles keep going regardless.
        bool en_jeu = !C_personnages.liste_ouverte && !C_creation.creation_ouverte;
        if (t_profil <= 0f)
        {
            // Profiles repeat every 0.7 s until the welcome arrives, which also serves as
            // connection retries, then every 2 s; states go every 0.05 s.
            t_profil = connecte ? 2f : 0.7f;
            envoyer_profil();
        }
        if (connecte && en_jeu && t_etat <= 0f)
        {
            t_etat = 0.05f;
            envoyer_etat();
        }
        // Past 6 s of silence only the status text changes. Past 30 s while connected, the session
        // is ended and that status is kept after reseau_deconnecter clears it.
        if (!connecte && depuis_connexion > 6f)
            statut = J.fmt("Le serveur %s ne répond pas.", adresse_serveur);
        if (connecte && depuis_recu > 6f)
            statut = "Connexion perdue : nouvel essai…";
        if (connecte && depuis_recu > 30f)
        {
            C_hud.hud_annoncer("Le serveur ne répond plus.", 3f);
            reseau_deconnecter();
            statut = "Le serveur ne répond plus.";
            return;
        }
        if (connecte && depuis_recu <= 6f)
            statut = J.fmt("En ligne sur %s", adresse_serveur);

        for (int j = 0; j < MAX_JOUEURS; j++)
        {
            Distant distant = distants[j];
            // Skips slots without a state or a body, since a body only exists once a profile has
            // arrived.
            if (!distant.actif || !distant.a_etat || distant.corps == null)
                continue;
            Archer anim = distant.anim;
            if (distant.nb_inst == 0)
                noter_etat(distant, distant.dernier);
            v3 pos;
            float cap;
            // Plays each player back at horloge minus its own delay, so interpolation always has a
            // newer state to move toward.
            etat_a(distant, horloge - distant.retard, anim, out pos, out cap);
            distant.pos = pos;
            distant.cap = cap;
            anim.pos = distant.pos;
            anim.cap = distant.cap;
            // Fixed pose values, since the state packet carries neither camera pitch nor bow
            // tension.
            anim.cam_tangage = 0.1f;
            anim.tension = 1f;
            C_archer.corps_animer(distant.corps, anim, dt);
        }
    }

    private static bool visible(Distant d)
    {
        // Also requires the remote player to be in the same instance as the local one, according
        // to J.dans_instance and C_instance.en_instance.
        return d.actif && d.a_etat && d.corps != null && d.profil_ok && J.dans_instance(d.pos) == C_instance.en_instance;
    }

    public static void reseau_dessiner()
    {
        if (!en_ligne)
            return;
        for (int j = 0; j < MAX_JOUEURS; j++)
        {
            Distant distant = distants[j];
            // Bodies more than 160 units from the camera are not drawn.
            if (visible(distant) && !(J.len3(J.sub3(distant.pos, J.scene.cam_pos)) > 160f))
                C_archer.corps_dessiner(distant.corps, distant.pos);
        }
    }

    public static void reseau_etiquettes()
    {
        if (!en_ligne)
            return;
        for (int j = 0; j < MAX_JOUEURS; j++)
        {
            Distant distant = distants[j];
            // Labels show only within 60 units horizontally of the local player, 2.3 units above
            // the body, with name, class and level.
            if (visible(distant) && !(J.dist2d(distant.pos.x, distant.pos.z, J.archer.pos.x, J.archer.pos.z) > 60f))
            {
                C_hud.etiquette_monde(J.add3(distant.pos, J.V3(0f, 2.3f, 0f)),
                    J.fmt("%s\n%s  ·  niv. %d", distant.profil.nom, C_archer.nom_classe(J.MIN(distant.profil.classe, C_archer.NB_CLASSES - 1)), distant.profil.niveau),
                    0.15f, J.C4(0.45f, 0.75f, 1f, 1f), 0);
            }
        }
    }

    public static int reseau_nb_distants()
    {
        // Returns the slot count, not the number of players; callers loop over it and ask
        // reseau_distant, which says whether a slot is currently visible.
        return MAX_JOUEURS;
    }

    public static bool reseau_distant(int i, ref v3 pos)
    {
        // Out-of-range or hidden slots return false and leave pos unchanged.
        if (i < 0 || i >= MAX_JOUEURS || !visible(distants[i]))
            return false;
        pos = distants[i].pos;
        return true;
    }

    private class Profil
    {
        public int    classe;
        public int    femme;
        public int    peau;
        public int    yeux;
        public int    cheveux;
        public int    coiffure;
        public int    barbe;
        public int    niveau;
        public string nom        = "";
        public int[]  equipement = new int[NB_EMPLACEMENTS];
    }

    /// <summary>
    /// One slot per server player id. dernier is the newest received state; pos and cap are the
    /// interpolated results. ap_corps and eq_corps record what the current body was built with.
    /// </summary>
    private class Distant
    {
        public bool            actif;
        public bool            profil_ok;
        public bool            a_etat;
        public EtatJoueur      dernier;
        public v3              pos;
        public float           cap;
        public int             nb_inst;
        public double          t_arrivee;
        public C_archer.Corps  corps;
        public int             classe_corps;
        public Profil          profil     = new Profil();
        public EtatJoueur[]    inst       = new EtatJoueur[NB_INSTANTS];
        public double[]        t_inst     = new double[NB_INSTANTS];
        /// <summary>
        /// Defaults match the 0.05 s send period used in reseau_maj and the 0.105 s delay that
        /// noter_etat aims for at that period.
        /// </summary>
        public float           intervalle = 0.05f;
        public float           retard     = 0.105f;
        public Archer          anim       = new Archer();
        public Apparence       ap_corps   = new Apparence();
        public int[]           eq_corps   = new int[12];
    }

    private struct EtatJoueur
    {
        public float x;
        public float y;
        public float z;
        public float cap;
        public float vitesse;
        public float visee;
        public float attaque;
        public float tourbillon;
        public int   combo;
        public int   drapeaux;
    }
}
