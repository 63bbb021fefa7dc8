/*
 * Shows the day cycle's elapsed time as an HH:MM clock offset by the day start. The clock holds at
 * the end hour during overtime and blinks from blinkHours on; SetDay writes the localized day
 * label. Awake must run before UpdateTime, because it fetches the blink component.
 */
using UnityEngine;

public class UIClock : MonoBehaviour {

	public UITextField dayText;
	public UITextField timeText;
    private UIBlinking blink;
	public int blinkHours = 10;

    public void Awake () {
        blink = GetComponent<UIBlinking>();
    }

	public void UpdateTime () {
		
		DayCycle dayCycle = Game.GetDayCycle();
		
		int hours;
		int minutes;
		
		if (dayCycle.IsOvertime()) {
			
			hours = (int)dayCycle.dayEndTime;
			minutes = 0;
			
		} else {
			
			float seconds = dayCycle.accumulatedMs / 1000f;	// ms to seconds
			seconds += (dayCycle.dayStartTime * 3600f);			// add day start time
			
			hours = (int)(seconds / 3600f);						// convert seconds to hours
			// For example, 5,400,000 ms with a start of 8 gives 34,200 s, which is hour 9 with
			// 1,800 s left, so the clock shows 09:30.
			seconds -= (hours * 3600f);

			minutes = (int)(seconds / 60f);						// convert seconds to minutes
		}

		string mins = minutes < 10 ? "0" + minutes : "" + minutes; // 9 -> 09
		string hrs = hours < 10 ? "0" + hours : "" + hours; // 9 -> 09
		
		if (timeText.gameObject.activeInHierarchy) {
			timeText.SetText(hrs+":"+mins);
		}

        blink.blinking = hours >= blinkHours;
	}

	public void SetDay (int _day) {
		
		string day = LocaManager.GetString("LABEL_DAY");
		dayText.SetText(day + _day);
		
		print("new day: "+_day);
	}
}
