/// <summary>
/// The run's results, kept across scenes.
/// </summary>
public static class score {
	public static bool avar;
	public static int maxspeedtime;
	public static int dist;
	public static int obgoni;
	public static int iobgon;
}
