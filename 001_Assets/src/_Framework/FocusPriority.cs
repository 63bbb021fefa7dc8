// ascending: a request with a higher priority wins
public enum FocusPriority {
  Low,
  Normal,
  Track,
  CameraItem,
  InteractiveObject,
  CameraMovement,
  Minigame,
  UIObject,
  High,
  actGlobal
}
