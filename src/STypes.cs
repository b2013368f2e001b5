/*
 * Plain data holders for game state: obstacles placed by centre, radius, height and base, an
 * offset view into a shared int array, enemy and archer runtime state, character appearance,
 * skills, meals, settings, quest tracking, item definitions and menu buttons. The classes carry
 * fields and constructors only. The little logic present is Liste's offset indexer, Apparence's
 * copy and comparison, and implicit bool conversions on Ennemi, Repas, SuiviQuete and DefObjet
 * that return true for any non-null reference, so `if (x)` stands for a null test.
 */
using System;
using UnityEngine;

public struct Obstacle
{
	public float x, z, r;   // centre et rayon
	public float h;         // hauteur
	public float y;         // base verticale
	/// <summary>
	/// Arguments go in x, z, r, h, y order, so height comes before base.
	/// </summary>
	public Obstacle(float x, float z, float r, float h, float y)
	{ this.x = x; this.z = z; this.r = r; this.h = h; this.y = y; }
}

// Vue d'un tableau partagé à partir d'un décalage.
public struct Liste
{
	public int[] t; public int d;
	/// <summary>
	/// The struct holds only the array reference, so copies of a Liste read the same array and see
	/// any later change to it.
	/// </summary>
	public Liste(int[] t, int d) { this.t = t; this.d = d; }
	/// <summary>
	/// Index i is relative to d: with t = {5,6,7,8} and d = 2, this[1] reads t[3] = 8. No view
	/// length is kept, so only the array's own bounds raise IndexOutOfRangeException.
	/// </summary>
	public int this[int i] { get { return t[d + i]; } }
}

public class Ennemi
{
	public bool actif;
	public int espece;
	public int etat, generation;
	public v3 pos;
	public float cap, vitesse, phase, minuterie, recharge, coup, temps_mort, flash, eclat;
	public float pv, pv_max;
	public v3 destination, origine, camp;
	public bool jauge_visible;
	/// <summary>
	/// Each enemy gets its own Modele instance when it is constructed.
	/// </summary>
	public Modele mo = new Modele();
	public int corps, tete, queue, jambe_g, jambe_d, bras_g, bras_d, reaction;
	public int genou_g, genou_d, coude_g, coude_d;
	/// <summary>
	/// The pattes and jarrets arrays are created with four slots each, and butin with eight.
	/// </summary>
	public int[] pattes = new int[4];
	public int[] jarrets = new int[4];
	public float secousse, sec_avant, sec_cote;
	public int nb_butin;
	public int[] butin = new int[8];
	public int deniers;
	public bool elite;
	public float echelle;
	public int chef;
	public string nom_special;
	public float entrave;
	public int niveau;
	public bool instance, invoque, depece;
	public bool allie;
	public float vise, recul, perdu, t_charge, t_dalles, t_hors, t_charge_etat;
	public int phase_boss, invocations;
	public int proie;
	public v3 ronde;
	public int charge;
	public v3 charge_dir;
	public bool charge_touche;
	/// <summary>
	/// No == operator is defined on the class, so e != null is a reference test, and `if (e)` means
	/// the enemy exists.
	/// </summary>
	public static implicit operator bool(Ennemi e) { return e != null; }
}

public class Archer
{
	public v3 pos;
	public float vy;
	public bool au_sol;
	/// <summary>
	/// Fields marked NonSerialized are skipped by serializers that honour the attribute, so only
	/// the unmarked fields are written by such a serializer.
	/// </summary>
	[NonSerialized] public v3 vel;
	[NonSerialized] public float allure;
	public float cap, vitesse, phase, visee, tension, recharge;
	[NonSerialized] public float parade;
	[NonSerialized] public float lacher;
	[NonSerialized] public float cam_zoom;
	[NonSerialized] public float cam_y;
	[NonSerialized] public float cam_vy;
	[NonSerialized] public float cam_libre;
	[NonSerialized] public float cam_plancher;
	[NonSerialized] public v3 cam_ecart;
	[NonSerialized] public v3 cam_ecrite;
	[NonSerialized] public v3 cam_suivi;
	[NonSerialized] public bool cam_saut;
	public float attaque;
	public int combo;
	public int coup_porte;
	public float combo_fenetre;
	public float charge_t, tourbillon;
	public int charge_cible;
	public float cam_lacet, cam_tangage, cam_dist, fov;
	public v3 cam_pos, cam_dir;
	public int classe;
	public float rage, hors_combat;
	public float mana, mana_max, incantation, soin_continu;
	public bool vise_souris;
	public int tirs, touches, dans_le_mille, abattus;
	public int niveau, xp;
	public float pv_max, pv;
	public bool mort;
	public float temps_mort, depuis_blessure;
	public float eclat;
	public int deniers;
	/// <summary>
	/// nom starts as an empty string rather than null.
	/// </summary>
	public string nom = "";
}

public class Apparence
{
	public int femme;
	public int peau;
	public int cheveux;
	public int longueur;
	public int barbe;
	public int yeux;
	/// <summary>
	/// Leaves every field at zero.
	/// </summary>
	public Apparence() { }
	public Apparence(int femme, int peau, int cheveux, int longueur, int barbe, int yeux)
	{
		this.femme = femme; this.peau = peau; this.cheveux = cheveux;
		this.longueur = longueur; this.barbe = barbe; this.yeux = yeux;
	}
	/// <summary>
	/// All fields are ints, so the shallow MemberwiseClone yields a fully independent copy.
	/// </summary>
	public Apparence Clone() { return (Apparence)MemberwiseClone(); }
	/// <summary>
	/// Compares all six fields. b must not be null, since its fields are read directly.
	/// </summary>
	public bool Egale(Apparence b)
	{
		return femme == b.femme && peau == b.peau && cheveux == b.cheveux
			&& longueur == b.longueur && barbe == b.barbe && yeux == b.yeux;
	}
}

public class Competence
{
	public string nom;
	public string desc;
	public int niveau;      // niveau d'acquisition
	public float recharge;  // en secondes
	public int picto;
	public int rage;
	public v3 coul;
	public Competence(string nom, string desc, int niveau, float recharge, int picto, int rage, v3 coul)
	{
		this.nom = nom; this.desc = desc; this.niveau = niveau; this.recharge = recharge; this.picto = picto;
		this.rage = rage; this.coul = coul;
	}
}

public class Repas
{
	public int id;
	public int pv, mana;
	public float duree;
	/// <summary>
	/// Same null test as on Ennemi.
	/// </summary>
	public static implicit operator bool(Repas r) { return r != null; }
	public Repas() { }
	public Repas(int id, int pv, int mana, float duree)
	{
		this.id = id; this.pv = pv; this.mana = mana; this.duree = duree;
	}
}

public class Reglages
{
	public float vol_musique;
	public float vol_effets;
	public float sensibilite;
	public bool inverser_y;
	public bool plein_ecran;
	public int resolution;
	public int qualite;
	public Reglages(float vm, float ve, float s, bool iy, bool pe, int r, int q)
	{
		vol_musique = vm; vol_effets = ve; sensibilite = s; inverser_y = iy;
		plein_ecran = pe; resolution = r; qualite = q;
	}
}

public class SuiviQuete
{
	public string titre = "";
	/// <summary>
	/// Starts with four empty lines, while texte below stays null.
	/// </summary>
	public string[] lignes = new string[] { "", "", "", "" };
	public bool visible;
	public bool accompli;
	public string donneur = "";
	public int nb;
	public string texte;
	public v3 ou;
	public static implicit operator bool(SuiviQuete q) { return q != null; }
}

public class DefObjet
{
	public string nom;
	public int type, rarete, matiere;
	public v3 coul, accent;
	public int armure, endurance, agilite;
	public string desc;
	public int degats;
	public int picto;
	public int classe;
	public static implicit operator bool(DefObjet d) { return d != null; }
	public DefObjet() { }
	public DefObjet(string nom, int type, int rarete, int matiere, v3 coul, v3 accent, int armure, int endurance, int agilite,
		string desc = null, int degats = 0, int picto = 0, int classe = 0)
	{
		this.nom = nom; this.type = type; this.rarete = rarete; this.matiere = matiere;
		this.coul = coul; this.accent = accent;
		this.armure = armure; this.endurance = endurance; this.agilite = agilite;
		this.desc = desc; this.degats = degats; this.picto = picto; this.classe = classe;
	}
}

/// <summary>
/// default(Bouton) has a null texte and a null action, so invoking its action would throw.
/// </summary>
public struct Bouton
{
	public string texte;
	public Action action;
	public Bouton(string t, Action a) { texte = t; action = a; }
}
