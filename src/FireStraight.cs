/*
 * Fires in bursts while isFire holds. A burst opens once timeTurnGun passes, then up to the
 * level's shot count go out, spaced apart, each with the gun animation, Fire and a sound. After
 * the last shot the next burst waits a full turn delay. Levelling up resets the burst.
 */
using UnityEngine;

public class FireStraight : ParentFireCreacker
{

    [SerializeField]
    protected float[] timeDelayTurnGunEachLevel;
    [SerializeField]
    protected float[] timeDelayOneCartrigdeInTurn;
    [SerializeField]
    protected float[] numberCartrigdeOfTurnEachLevel;

    protected float timeTurnGun;
    protected float timeGun;
    protected bool isTurnGun;
    protected int numberCartrigde;

    protected override void Update()
    {
        base.Update();
        CommonFireCreacker();
        FireStraight1();
            
    }

    protected void FireStraight1()
    {
        if(!CheckEnemy())
        {
            OnOffAnimationGun("Off");
            return;
        }
        if(isUpleveling)
        {
            numberCartrigde = 0;
            isTurnGun = false;
            return;
        }
        if (isFire)
        {
            if (Time.time > timeTurnGun && !isTurnGun)
            {
                timeTurnGun = Time.time + timeDelayTurnGunEachLevel[levelIndex];
                numberCartrigde = 0;
                isTurnGun = true;
            }
            if (isTurnGun)
            {
                if (Time.time > timeGun && numberCartrigde < numberCartrigdeOfTurnEachLevel[levelIndex])
                {
                    // Spacing is the smaller of the per-shot delay and (turn delay - 0.001) /
                    // count: delay 1, count 4 and per-shot 0.5 give 0.24975, so all four shots fit
                    // within one turn.
                    timeGun = Time.time + ( timeDelayOneCartrigdeInTurn[levelIndex] < ((timeDelayTurnGunEachLevel[levelIndex] - 0.001f) / numberCartrigdeOfTurnEachLevel[levelIndex])
                        ? timeDelayOneCartrigdeInTurn[levelIndex] : (timeDelayTurnGunEachLevel[levelIndex] - 0.001f) / numberCartrigdeOfTurnEachLevel[levelIndex]);
                    numberCartrigde++;
                    OnOffAnimationGun("On");
                    Fire();
                    CallSoundFire();
                }
                else if (Time.time > (timeGun - timeGun / 2))
                {
                    OnOffAnimationGun("Off");                  
                }
                // timeTurnGun is pushed again here, so the pause counts from the last shot rather
                // than from the start of the burst.
                if (numberCartrigde >= numberCartrigdeOfTurnEachLevel[levelIndex])
                {
                    isTurnGun = false;
                    OnOffAnimationGun("Off");
                    timeTurnGun = Time.time + timeDelayTurnGunEachLevel[levelIndex];
                }
            }
        }
        else if(!isFire)
        {
            OnOffAnimationGun("Off");
        }
    }
    protected void CallSoundFire()
    {
        SoundManager.instan.PlaySingle(clipFire);
    }
}
