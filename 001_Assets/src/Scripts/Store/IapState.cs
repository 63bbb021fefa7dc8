namespace Store {

	// items start available: CountNewItems counts unbought single items as available without setting their state
	public enum IapState {
		available,
		purchased,
		hidden,
		undef
	}
}
