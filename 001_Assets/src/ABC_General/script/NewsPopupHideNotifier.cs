/*
 * Animator state behaviour that, when its state exits, finds the NewsPopup on the same object and
 * calls OnHideComplete, logging an error if none is attached; entering the state does nothing.
 */
using UnityEngine;

public class NewsPopupHideNotifier : StateMachineBehaviour
{
    public override void OnStateEnter(Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex)
    {

    }

    public override void OnStateExit(Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex)
    {
        NewsPopup popup = _animator.gameObject.GetComponent<NewsPopup>();
        if (popup != null)
        {
            _animator.gameObject.GetComponent<NewsPopup>().OnHideComplete();
        }
        else
        {
            Debug.LogError("NewsPopupHideNotifier - popup not found!");
        }
    }
}
