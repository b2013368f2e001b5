// Serveur — stand-in du serveur de jeu de Brocéliande (ce n'est pas le vrai serveur) : il relaie les joueurs
// de C_reseau en UDP sur 127.0.0.1, port 27950 sauf si la ligne de commande en nomme un autre :
//   dotnet run --project stubs/Serveur [-- PORT]
// PROFIL → ACCUEIL (id 0..9) ou COMPLET ; chaque profil est relayé aux autres en PROFIL_DE ; chacun reçoit
// les ETATS des autres à 20 Hz ; DEPART sur AUREVOIR ou après 10 s de silence. Aucune logique de jeu :
// tout vient des paquets reçus. Nombres en petit-boutiste, entête « BRC1 » + type (src/C_reseau.cs).
using System;
using System.Buffers.Binary;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;

static class Serveur
{
	const uint MAGIQUE = 826495554u;
	const int PORT = 27950, MAX_JOUEURS = 10, ENTETE = 5, TAILLE_PROFIL = 54, TAILLE_ETAT = 34;
	const int P_PROFIL = 1, P_ETAT = 2, P_AUREVOIR = 3;
	const int P_ACCUEIL = 10, P_COMPLET = 11, P_ETATS = 12, P_PROFIL_DE = 13, P_DEPART = 14;
	const double PERIODE = 0.05, SILENCE = 10;

	class Joueur
	{
		public IPEndPoint adresse;
		public readonly byte[] profil = new byte[TAILLE_PROFIL];
		public readonly byte[] etat = new byte[TAILLE_ETAT];
		public bool a_etat;
		public uint seq;
		public double vu;
	}

	static readonly Joueur[] joueurs = new Joueur[MAX_JOUEURS];
	static readonly Stopwatch horloge = Stopwatch.StartNew();
	static Socket sock;
	static uint tic;

	static double maintenant => horloge.Elapsed.TotalSeconds;

	static int Main(string[] args)
	{
		int port = PORT;
		if (args.Length > 0 && (!int.TryParse(args[0], out port) || port <= 0 || port > 65535))
		{
			Console.Error.WriteLine("usage : Serveur [port]   (27950 par défaut)");
			return 1;
		}
		sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
		// Windows : pas d'« erreur de connexion » quand un client disparaît (SIO_UDP_CONNRESET).
		try { sock.IOControl(-1744830452, new byte[4], null); } catch { }
		sock.Bind(new IPEndPoint(IPAddress.Loopback, port));
		journal("à l'écoute sur 127.0.0.1:{0}", port);

		byte[] tampon = new byte[2048];
		EndPoint de_qui = new IPEndPoint(IPAddress.Any, 0);
		double prochain = maintenant;
		while (true)
		{
			// On attend un paquet, au plus jusqu'à la prochaine diffusion.
			if (sock.Poll((int)Math.Max(0, (prochain - maintenant) * 1e6), SelectMode.SelectRead))
			{
				int n = -1;
				try { n = sock.ReceiveFrom(tampon, ref de_qui); } catch (SocketException) { }
				if (n >= 0) recu(tampon, n, (IPEndPoint)de_qui);
			}
			if (maintenant >= prochain)
			{
				prochain = Math.Max(prochain + PERIODE, maintenant);
				diffuser();
			}
		}
	}

	static void journal(string f, params object[] a) => Console.WriteLine("[serveur] " + string.Format(f, a));

	static string nom(int id)
	{
		byte[] p = joueurs[id].profil;
		int n = 0;
		while (n < 23 && p[n] != 0) n++;
		return Encoding.UTF8.GetString(p, 0, n);
	}

	static byte[] paquet(int type, int taille)
	{
		byte[] d = new byte[taille];
		BinaryPrimitives.WriteUInt32LittleEndian(d, MAGIQUE);
		d[4] = (byte)type;
		return d;
	}

	static void envoyer(byte[] d, int n, IPEndPoint a)
	{
		try { sock.SendTo(d, 0, n, SocketFlags.None, a); } catch (SocketException) { }
	}

	static byte[] profil_de(int id)
	{
		byte[] d = paquet(P_PROFIL_DE, ENTETE + 1 + TAILLE_PROFIL);
		d[5] = (byte)id;
		Array.Copy(joueurs[id].profil, 0, d, 6, TAILLE_PROFIL);
		return d;
	}

	// envoie d à tous les joueurs sauf sauf
	static void aux_autres(byte[] d, int sauf)
	{
		for (int j = 0; j < MAX_JOUEURS; j++)
			if (j != sauf && joueurs[j] != null) envoyer(d, d.Length, joueurs[j].adresse);
	}

	static int chercher(IPEndPoint a)
	{
		for (int j = 0; j < MAX_JOUEURS; j++)
			if (joueurs[j] != null && joueurs[j].adresse.Equals(a)) return j;
		return -1;
	}

	static void recu(byte[] d, int n, IPEndPoint de)
	{
		if (n < ENTETE || BinaryPrimitives.ReadUInt32LittleEndian(d) != MAGIQUE) return;
		int id = chercher(de);
		if (id >= 0) joueurs[id].vu = maintenant;
		switch (d[4])
		{
			case P_PROFIL:
			{
				if (n < ENTETE + TAILLE_PROFIL) return;
				bool nouveau = id < 0;
				if (nouveau)
				{
					id = Array.IndexOf(joueurs, null);
					if (id < 0)
					{
						envoyer(paquet(P_COMPLET, ENTETE), ENTETE, de);
						journal("complet : {0} refusé", de);
						return;
					}
					joueurs[id] = new Joueur { adresse = new IPEndPoint(de.Address, de.Port), vu = maintenant };
				}
				Array.Copy(d, ENTETE, joueurs[id].profil, 0, TAILLE_PROFIL);
				// ACCUEIL à chaque profil : le client l'ignore une fois connecté, et un ACCUEIL perdu se rattrape.
				byte[] accueil = paquet(P_ACCUEIL, ENTETE + 2);
				accueil[5] = (byte)id;
				envoyer(accueil, accueil.Length, de);
				if (nouveau)
				{
					journal("joueur {0} « {1} » arrive de {2}", id, nom(id), de);
					for (int j = 0; j < MAX_JOUEURS; j++)
						if (j != id && joueurs[j] != null) envoyer(profil_de(j), ENTETE + 1 + TAILLE_PROFIL, de);
				}
				aux_autres(profil_de(id), id);
				break;
			}
			case P_ETAT:
			{
				if (id < 0 || n < ENTETE + 4 + TAILLE_ETAT) return;
				Joueur jr = joueurs[id];
				uint seq = BinaryPrimitives.ReadUInt32LittleEndian(d.AsSpan(ENTETE));
				if (jr.a_etat && (int)(seq - jr.seq) <= 0) return;   // paquet en retard
				jr.seq = seq;
				Array.Copy(d, ENTETE + 4, jr.etat, 0, TAILLE_ETAT);
				jr.a_etat = true;
				break;
			}
			case P_AUREVOIR:
				if (id >= 0) partir(id, "au revoir");
				break;
		}
	}

	static void partir(int id, string pourquoi)
	{
		journal("joueur {0} « {1} » part ({2})", id, nom(id), pourquoi);
		joueurs[id] = null;
		byte[] d = paquet(P_DEPART, ENTETE + 1);
		d[5] = (byte)id;
		aux_autres(d, id);
	}

	// 20 fois par seconde : à chacun les états des autres (n = 0 vaut signe de vie), puis les silencieux partent.
	static void diffuser()
	{
		tic++;
		byte[] d = paquet(P_ETATS, 10 + MAX_JOUEURS * (1 + TAILLE_ETAT));
		BinaryPrimitives.WriteUInt32LittleEndian(d.AsSpan(5), tic);
		for (int i = 0; i < MAX_JOUEURS; i++)
		{
			if (joueurs[i] == null) continue;
			int nb = 0, o = 10;
			for (int j = 0; j < MAX_JOUEURS; j++)
			{
				if (j == i || joueurs[j] == null || !joueurs[j].a_etat) continue;
				d[o] = (byte)j;
				Array.Copy(joueurs[j].etat, 0, d, o + 1, TAILLE_ETAT);
				o += 1 + TAILLE_ETAT;
				nb++;
			}
			d[9] = (byte)nb;
			envoyer(d, o, joueurs[i].adresse);
		}
		for (int i = 0; i < MAX_JOUEURS; i++)
			if (joueurs[i] != null && maintenant - joueurs[i].vu > SILENCE) partir(i, "silence");
	}
}
