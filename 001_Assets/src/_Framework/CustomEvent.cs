// events dispatched by ui elements to their event listeners
public enum CustomEvent {
  ButtonClick
}
