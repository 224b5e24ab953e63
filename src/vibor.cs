/// <summary>
/// The chosen steering: 0 steers by tilting the phone, anything else by the on-screen buttons.
/// </summary>
public static class vibor {
	public static int uprav;
}
