using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Makes the Toggle children one choice: turning one on turns the others off and tells the
/// listeners its index; the chosen one cannot be turned off by itself. The one the scene has on
/// is told to the listeners at Start.
/// </summary>
public class RadioGroup : MonoBehaviour
{
    private Action<int> _onChanged;
    private Toggle[] _toggles;
    private int _current;

    void Start()
    {
        _toggles = GetComponentsInChildren<Toggle>();
        _current = Array.FindIndex(_toggles, t => t.isOn);
        for (int i = 0; i < _toggles.Length; i++)
        {
            int idx = i;
            _toggles[i].onValueChanged.AddListener((bool isOn) =>
            {
                if (isOn && idx != _current)
                {
                    Select(idx);
                }
                else if (!isOn && idx == _current)
                {
                    _toggles[idx].isOn = true;
                }
            });
        }
        if (_current >= 0)
        {
            _onChanged?.Invoke(_current);
        }
    }

    public void AddChangeListener(Action<int> listener)
    {
        _onChanged += listener;
    }

    private void Select(int idx)
    {
        _current = idx;
        for (int i = 0; i < _toggles.Length; i++)
        {
            if (i != idx)
            {
                _toggles[i].isOn = false;
            }
        }
        _onChanged?.Invoke(idx);
    }
}
