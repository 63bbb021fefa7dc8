/**
 * @desc implemented by everything that can get the input focus from the focus manager
 * @category framework
 */

public interface IFocusHandler {
  void OnGetFocus();
}
