/*
 * Shows a progress bar with the overall condition of the animal in the box the camera is focused
 * on. It plays a burst of heart particles when that value changes while the bar is visible. The
 * bar hides during camera fades, with no focus target, or when the box is empty.
 */
using UnityEngine;

public class AnimalTotalCondition : MonoBehaviour {

    private UIProgressBar bar;

    private ParticleSystem particle;

    /// <summary>
    /// -1 marks "nothing shown yet", so the first value after showing does not trigger hearts.
    /// </summary>
    private float lastValue = -1;



    public void Awake () {          
        bar = GetComponentInChildren<UIProgressBar>();
        particle = GameObject.Find("particle_hearts_totalAnimalCondition").GetComponentInChildren<ParticleSystem>();
        particle.gameObject.SetActive(false);
    }

    public void OnEnable() {
        UpdateBar();
    }

    public void Update () {

        // Deactivates the heart effect once its particles have finished.
        if(particle.gameObject.activeInHierarchy && !particle.IsAlive()) {
            particle.gameObject.SetActive(false);
        }

        if(CameraControl.GetInstance().IsFading() || CameraControl.GetInstance().currentTarget == null) {                                           
            Hide();
            return;
        }

        UpdateBar();       	
    }

    private void UpdateBar() {
        if(CameraControl.GetInstance().currentTarget == null) {           
            return;
        }

        AnimalBox box = CameraControl.GetInstance().currentTarget.gameObject.GetComponent<AnimalBox>();

        if(box == null || box.IsFree()) {
            Hide();
            return;
        }

        float val = box.GetAnimal().props.GetOverallAnimalCondition();
        bar.fill = val;
        Utils.SetActiveRecursively(bar.gameObject, true);

        // Hearts appear only for a change between two consecutive shown values. Hide resets
        // lastValue to -1.
        if(val != lastValue && lastValue >= 0) {
            ShowParticle(box.GetAnimal().transform);
        }

        lastValue = val;
    }

    private void Hide() {
        Utils.SetActiveRecursively(bar.gameObject, false);
        lastValue = -1;
    }

    /// <summary>
    /// Clears leftover particles before emitting a fixed burst of 10 at the animal's position.
    /// </summary>
    private void ShowParticle(Transform _parent) {
        particle.transform.position = _parent.position;
        particle.gameObject.SetActive(true);
        particle.Clear();
        particle.Emit(10);
    }
	
}
