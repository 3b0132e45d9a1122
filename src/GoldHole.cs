/*
 * Shows a number in numText and keeps one static Params shared by every GoldHole, created on first
 * request or replaced by Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldHole : MonoBehaviour{

	public Text numText;
	
	static Params _params;
    public static Params GetParamsInstance() {
        if (null == _params) {
            _params = new Params();
        }

        return _params;
    }

   public void Init(Params m_params) {
        // Writes the static field, so any instance's call replaces what GetParamsInstance returns.
        _params = m_params;
    }

	public void SetData(decimal _num) {
        numText.text = _num.ToString();
    }

    public class Params {
        public decimal gold_pool;
        public long consume_sun_time;
        public long ts_server;
    }
}
