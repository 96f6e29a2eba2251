/*
 * Measures the usual frame time once. It records Time.deltaTime, rounded to milliseconds, for
 * maxTime+1 frames, picks the most frequent value, stores it as DentaTimeStable, passes it to
 * EnemyMoveController and destroys itself. A stored nonzero value skips the measurement.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestTimeDeltatime : MonoBehaviour
{
    [SerializeField]
    private int maxTime;
    private List<float> lisTimeD = new List<float>();
    private List<float> lisTimeCheck = new List<float>();
    private int count;
    // Use this for initialization
    void Start()
    {
        float paramDelta = PlayerPrefs.GetFloat("DentaTimeStable", -1);
        if (paramDelta != -1 && paramDelta != 0)
        {
            // Destroy takes effect only after the frame, so count is pushed past maxTime to make
            // any Update in between exit at once.
            count = maxTime + 10;
            Destroy(this.gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (count > maxTime)
        {
            Destroy(this.gameObject);
            return;
        }
        float delatTime = Time.deltaTime;
        // Rounding groups near-equal frames: 0.01666 and 0.01672 both become 0.017.
        delatTime = Mathf.Round(delatTime * 1000.0f) / 1000.0f;
        lisTimeD.Add(delatTime);
        if (!lisTimeCheck.Contains(delatTime))
        {
            lisTimeCheck.Add(delatTime);
        }
        // count runs from 0 to maxTime, so the report uses maxTime+1 samples.
        if (count == maxTime)
        {
            DisPlayParameter();
        }
        count++;
    }
    void DisPlayParameter()
    {
        int number = 1;
        float deltaS = lisTimeCheck[0];
        for (int i = 0; i < lisTimeCheck.Count; i++)
        {
            int num = NumberType(lisTimeCheck[i], lisTimeD);
            // Only a strictly higher count wins, so ties keep the value seen first.
            if (number < num)
            {
                number = num;
                deltaS = lisTimeCheck[i];
            }
        }
        print("DeltaTimeStable: " + deltaS + " number: " + number);
        PlayerPrefs.SetFloat("DentaTimeStable", deltaS);
        EnemyMoveController.instan.SetSpeedEnemy(deltaS);
    }

    int NumberType(float a, List<float> lisFloat)
    {
        int count = 0;
        foreach (float i in lisFloat)
        {
            // Exact float matches work here because every stored value went through the same
            // rounding.
            if (a.Equals(i))
            {
                count++;
            }
        }
        return count;
    }
}
