using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;

// ---------------------------------------------------------------------
//  C_archer : les données du personnage : son corps, les flèches qui
//  volent, les afflictions, les pluies, les pièges posés, les points
//  de pose et les poses de jambe.
// ---------------------------------------------------------------------
public static partial class C_archer {

    //  Le corps : modèle, visage, maillages, angles des bras et
    //  les noeuds de chaque pièce.
    public partial class Corps
    {
        public static implicit operator bool(Corps x)
        {
            return x != null;
        }

        public Modele mo = new Modele();
        public Visage visage = new Visage();

        //  les maillages du modèle
        public Tab<Maillage> maillages_modele = new Tab<Maillage>();

        //  les angles tenus d'un bras et de son coude, un de chaque côté.
        public float[] bras = new float[2];    //  l'angle du bras
        /// <summary>
        /// Index 0 and 1 are the two sides, as for bras and coude.
        /// </summary>
        public float[] bras_v = new float[2];
        public float[] coude = new float[2];   //  l'angle du coude
        public float[] coude_v = new float[2];

        public int[] pv_cape_charge = new int[3];

        public C_archer.Noeuds nd_ep_p1 = new C_archer.Noeuds();  //   épée, un brin
        public C_archer.Noeuds nd_ep_p2 = new C_archer.Noeuds();  //   les deux brins
        public C_archer.Noeuds nd_ca_p1 = new C_archer.Noeuds();
        public C_archer.Noeuds nd_ca_p2 = new C_archer.Noeuds();
        public C_archer.Noeuds nd_br_p1 = new C_archer.Noeuds();
        public C_archer.Noeuds nd_br_p2 = new C_archer.Noeuds();

        public C_archer.Noeuds nd_orteils = new C_archer.Noeuds();
        public C_archer.Noeuds nd_epaules = new C_archer.Noeuds();
        public C_archer.Noeuds nd_domes = new C_archer.Noeuds();
        public C_archer.Noeuds nd_brassards = new C_archer.Noeuds();
        public C_archer.Noeuds nd_bottes = new C_archer.Noeuds();
        public C_archer.Noeuds nd_pieds = new C_archer.Noeuds();
        public C_archer.Noeuds nd_mains = new C_archer.Noeuds();

        public C_archer.Noeuds nd_chaine = new C_archer.Noeuds();
        public C_archer.Noeuds nd_gemmes = new C_archer.Noeuds();
        public C_archer.Noeuds nd_boucle = new C_archer.Noeuds();
        public C_archer.Noeuds nd_bande = new C_archer.Noeuds();
        public C_archer.Noeuds nd_casque = new C_archer.Noeuds();
        public C_archer.Noeuds nd_casque_gemme = new C_archer.Noeuds();

        /// <summary>
        /// This runs in step with cp_mat: the same index is one piece's node and its material.
        /// </summary>
        public int[] cp_noeud   = new int[192];
        public Materiau[] cp_mat   = new Materiau[192]; //  et sa matière

        //  Les gants.
        public C_archer.Noeuds nd_gants = new C_archer.Noeuds();
    }

    //  Les flèches.
    public class Fleche
    {
        public bool actif;
        public bool plantee;   //  collée quelque part, elle ne bouge plus
        public v3 pos;
        public v3 vel;
        public float vie;
        public float mult;     //  le dégat qu'elle emporte
        public int sur;
        public int gen;
        public int guide;      //  le bandit qu'elle visait

        public int guide_gen;

        public int effet;      //  l'emploi que la flèche emporte, 0 s'il aucun.

        public int nb_touches; //  combien touchés déjà

        public Matrix4x4 local;
        public Matrix4x4 monde;

        public int[] touches = new int[6];

        /// <summary>
        /// This lets "if (fleche)" test for null.
        /// </summary>
        public static implicit operator bool(Fleche x) { return x != null; }

        public Fleche() { }
        /// <summary>
        /// new Fleche() with no arguments picks the empty constructor above, not this one.
        /// </summary>
        public Fleche
            (
                bool p_actif = false,
                bool p_plantee = false,
                v3 p_pos = default,
                v3 p_vel = default,
                float p_vie = 0,
                float p_mult = 0,
                int p_sur = 0,
                int p_gen = 0,
                int p_guide = 0,
                int p_guide_gen = 0,
                int p_effet = 0,
                int[] p_touches = null,
                int p_nb_touches = 0,
                Matrix4x4 p_local = default,
                Matrix4x4 p_monde = default
            )
        {
            actif = p_actif;
            plantee = p_plantee;
            pos = p_pos;
            vel = p_vel;
            vie = p_vie;
            mult = p_mult;
            sur = p_sur;
            gen = p_gen;
            guide = p_guide;
            guide_gen = p_guide_gen;
            effet = p_effet;
            if (p_touches != null)
            {
                // At most 6 hits are copied. A longer array is cut short, and a shorter one leaves
                // the rest at 0.
                System.Array.Copy
                (
                    p_touches,
                    touches,
                    System.Math.Min(p_touches.Length, touches.Length)
                );
            }
            nb_touches = p_nb_touches;
            local = p_local;
            monde = p_monde;
        }
        /// <summary>
        /// This is a shallow copy: the clone shares the touches array with the original.
        /// </summary>
        public Fleche Clone() { return (Fleche)MemberwiseClone(); }
    }

    //  Les afflictions.
    public class Affliction
    {
        public bool actif;
        public int e;
        public int gen;
        public int sorte;
        public float t;
        public float tic;
        public float degats;

        public static implicit operator bool(Affliction x) { return x != null; }

        public Affliction() { }
        public Affliction
            (
                bool p_actif = false,
                int p_e = 0,
                int p_gen = 0,
                int p_sorte = 0,
                float p_t = 0,
                float p_tic = 0,
                float p_degats = 0
            )
        {
            actif = p_actif;
            e = p_e;
            gen = p_gen;
            sorte = p_sorte;
            t = p_t;
            tic = p_tic;
            degats = p_degats;
        }
        public Affliction Clone() { return (Affliction)MemberwiseClone(); }
    }

    //  Une pluie : son lieu, ses volées qui restent à
    //  tirer, la minuterie entre une volée et la suivante
    private class Pluie
    {
        public bool actif;
        public v3 pos;
        public int volees;
        public float minuterie;
    }

    //  Un piège posé sur un sol.
    public class Piege
    {
        public bool actif;
        public bool declenche;
        public v3 pos;
        public float vie;

        public static implicit operator bool(Piege x) { return x != null; }

        public Piege() { }
        public Piege(bool p_actif = false, bool p_declenche = false, v3 p_pos = default, float p_vie = 0)
        {
            actif = p_actif;
            declenche = p_declenche;
            pos = p_pos;
            vie = p_vie;
        }
        public Piege Clone() { return (Piege)MemberwiseClone(); }
    }

    //  Un point : son rang de manivelle, et son angle.
    public class PointC
    {
        public float t;   //  rang de manivelle
        public float a;   //  l'angle

        public static implicit operator bool(PointC x) { return x != null; }

        public PointC() { }
        public PointC(float p_t = 0, float p_a = 0)
        {
            t = p_t;
            a = p_a;
        }

        public PointC Clone() { return (PointC)MemberwiseClone(); }
    }

    //  La pose d'une jambe : hanche, genou, pied, et son appui.
    public class PoseJambe
    {
        public float hanche;
        public float genou;
        public float pied;
        public float appui;

        public static implicit operator bool(PoseJambe x) { return x != null; }

        public PoseJambe() { }
        public PoseJambe(float p_hanche = 0, float p_genou = 0, float p_pied = 0, float p_appui = 0)
        {
            hanche = p_hanche;
            genou = p_genou;
            pied = p_pied;
            appui = p_appui;
        }

        public PoseJambe Clone() { return (PoseJambe)MemberwiseClone(); }
    }
}

public static class C_banc {
    //  Les variables données après l'argument -banc ; nul hors du banc.
    public static System.Collections.Generic.Dictionary<string,string> variables;

    //  le dossier où le banc écrit
    public static string dossier;
    public static bool sortir;

    public static bool actif
    {
        // This is only true once lire_arguments has found -banc followed by a folder.
        get { return variables != null; }
    }

    public static void lire_arguments()
    {
        string[] a = System.Environment.GetCommandLineArgs();
        // The loop stops one short of the end, so a trailing -banc with no folder after it is
        // ignored. If -banc appears more than once, the last one wins, with a fresh dictionary.
        for (int b = 0; b + 1 < a.Length; b++)
        {
            if (a[b] == "-banc")
            {
                dossier = a[b + 1];
                variables = new System.Collections.Generic.Dictionary<string, string>();
                // Every argument after the folder is read as key=value. Later duplicates of a key
                // replace earlier ones.
                for (int i = b + 2; i < a.Length; i++)
                {
                    int e = a[i].IndexOf('=');
                    // e > 0 skips arguments with no '=' as well as those with an empty key, such
                    // as "=3". "a=" gives key "a" with an empty value.
                    if (e > 0)
                    {
                        variables[a[i].Substring(0, e)] = a[i].Substring(e + 1);
                    }
                }
                // This is not inside the try, so a folder that cannot be created throws out of
                // lire_arguments.
                System.IO.Directory.CreateDirectory(dossier);
                // This empties banc.txt at the start of each run, so vider only ever appends this
                // run's text. A failure here is ignored.
                try { System.IO.File.WriteAllText(System.IO.Path.Combine(dossier, "banc.txt"), ""); }
                catch { }
            }
        }
    }

    /// <summary>
    /// This returns null outside the bench, for a null name, and for an unknown key, so callers
    /// cannot tell these cases apart.
    /// </summary>
    public static string variable(string n)
    {
        if (variables == null || n == null)
        {
            return null;
        }
        string v;
        if (!variables.TryGetValue(n, out v))
        {
            return null;
        }
        return v;
    }

    //  Hors du banc on passe par la console ; dans le banc on garde
    //  le texte en tampon et on le vide au-delà de 4096 caractères.
    public static void ecrire(string t)
    {
        if (variables == null)
        {
            // Trailing newlines are cut off before the text goes to the console.
            UnityEngine.Debug.Log(t.TrimEnd('\n'));
            return;
        }
        // Once sortir is set, bench text is dropped, not buffered.
        if (sortir)
        {
            return;
        }
        lock (tampon)
        {
            tampon.Append(t);
            if (tampon.Length > 4096)
            {
                // vider takes the same lock again. A C# lock is reentrant on the same thread, so
                // this does not block.
                vider();
            }
        }
    }

    public static void vider()
    {
        lock (tampon)
        {
            // With no folder the buffer is kept, not cleared, and it keeps growing.
            if (tampon.Length == 0 || dossier == null)
            {
                return;
            }
            try
            {
                // UTF8Encoding(false) writes no byte-order mark, since the file is appended to
                // many times.
                System.IO.File.AppendAllText(System.IO.Path.Combine(dossier, "banc.txt"), tampon.ToString(), new System.Text.UTF8Encoding(false));
            }
            catch { }
            // The buffer is cleared even if the write failed, so that text is lost rather than
            // retried.
            tampon.Clear();
        }
    }

    /// <summary>
    /// This is the lock object for ecrire and vider. Being readonly, the target of the lock never
    /// changes.
    /// </summary>
    private static readonly System.Text.StringBuilder tampon = new System.Text.StringBuilder();
}
