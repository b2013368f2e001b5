// C_instance — les expéditions sous terre (à écrire).
public static class C_instance
{
}
