namespace Store {

	// the store the editor simulates
	public enum IapEditorPlatform {
		apple,
		google,
		amazon,
		windows
	}
}
