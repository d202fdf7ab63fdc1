/*
 * Counts a trick result up on a label. Below 180 the value is a count shown as xN; from 180 up it
 * is degrees rising in steps of 180. ShowCombo splits the given time into one slot per step.
 * IncrementNumber then chains itself through each label pulse's completion until the total is
 * reached.
 */
using DG.Tweening;
using UnityEngine;

public class PanelTrickSequence : Singleton<PanelTrickSequence> {

    public UILabel lblNbRotations;

    private int _totalCombo;
    private int _number;
    private float _timeDivision;

    public void Start()
    {
        GetComponent<UIPanel>().enabled = false;
    }

    public void Show()
    {
        GetComponent<UIPanel>().enabled = true;
    }

    public void Hide()
    {
		
        GetComponent<UIPanel>().enabled = false;
    }
    
     public void ShowCombo(int number, float time)
     {
        _totalCombo = number;
        _number = 0;
        
        if (number < 180)
        {
            _timeDivision = time / _totalCombo;
        }
        else {
            // Integer division gives the number of 180° steps: 720 over 2 s gives 4 steps of 0.5 s
            // each.
            _timeDivision = time / (_totalCombo / 180);
        }

        if (number < 180) lblNbRotations.text = "x" + _number.ToString();
        else lblNbRotations.text = _number.ToString() + "°";
        IncrementNumber();
     }
     
        private void IncrementNumber()
        {
            if (_totalCombo < 180)
            {
                _number++;
                lblNbRotations.text = "x" + _number.ToString();
            }
            else {
                _number += 180;
                lblNbRotations.text = _number.ToString() + "°";
            }
        
            // Stops once the total is reached. Each pulse is two half-slot yoyo legs, and only the
            // Y tween carries the callback, so one step runs per slot.
            if (_number < _totalCombo)
            {
                lblNbRotations.transform.DOScaleX(lblNbRotations.transform.localScale.x * 1.3f, _timeDivision / 2f).SetEase(Ease.OutCubic).SetLoops(2, LoopType.Yoyo);
                lblNbRotations.transform.DOScaleY(lblNbRotations.transform.localScale.y * 1.3f, _timeDivision / 2f).SetEase(Ease.OutCubic).SetLoops(2, LoopType.Yoyo).OnComplete(IncrementNumber);
            }
        }
}
