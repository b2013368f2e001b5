// plateforme.cs -- etat de la plateforme (fenetre, souris, clavier, saisie)
// et sortie du son.

// Etat de la fenetre et des entrees, lu par le jeu a chaque image.
public class Plateforme
{
    public int largeur;
    public int hauteur;
    public float souris_dx;
    public float souris_dy;
    public float molette;
    public int souris_x;
    public int souris_y;
    public bool souris_capturee;
    public bool quitter;
    public int nb_saisie;
    /// <summary>
    /// Indexed by key code, so codes must stay below 256.
    /// </summary>
    public bool[] touche = new bool[256];
    public bool[] touche_avant = new bool[256];
    public bool[] bouton = new bool[3];
    public bool[] bouton_avant = new bool[3];
    public bool[] frappe = new bool[256];
    public bool[] bouton_clic = new bool[3];
    public bool actif = true;
    public string saisie = "";
}

// Le mixage du jeu est verse directement dans le tampon audio.
public class SortieSon : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Unity calls this on its audio thread, not the main thread; data holds interleaved samples
    /// for canaux channels.
    /// </summary>
    void OnAudioFilterRead(float[] data, int canaux)
    {
        J.son_lire(data, canaux);
    }
}
