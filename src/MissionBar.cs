/*
 * Shows a mission's title, loot, whelps, required and earned counts as text, and sizes a progress
 * bar to the share of the requirement met.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionBar : MonoBehaviour
{
    public Text title;
    public Text loot;
    public Text whelps;
    public Text required;
    public Text earned;
    public RectTransform progress;
    public Button cancel;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void updateMission(Mission mission)
    {
        this.title.text = mission.title;
        this.loot.text = mission.loot.ToString();
        this.whelps.text = mission.whelps.ToString();
        this.required.text = mission.required.ToString();
        this.earned.text = mission.progress.ToString();
        Rect missionProgress = this.progress.rect;
        // Progress as a percentage; the float cast avoids integer division, so 3 of 12 gives 25
        // rather than 0.
        missionProgress.width = (float)mission.progress / mission.required * 100f;
        if (missionProgress.width < 0) missionProgress.width = 0;
        // Scales the percentage to the parent's width: 25 in a 400-wide parent becomes 100.
        missionProgress.width = missionProgress.width * (this.progress.parent.GetComponent<RectTransform>().rect.width / 100);
        this.progress.sizeDelta = new Vector2(missionProgress.width, missionProgress.height);
    }
}
