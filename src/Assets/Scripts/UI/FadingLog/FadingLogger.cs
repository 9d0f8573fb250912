/*
 * Shows a scrolling log of damage messages across seven FadingLog text slots in the scene.
 * FadingLogger subscribes to AreaDamageSignal when it is constructed. On each signal with damage,
 * it shifts every slot's text and alpha one place down the order and writes the new message into
 * slot 0 at full opacity. Each FadingLog eases its own alpha toward zero every frame.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Signals.Game;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.FadingLog
{
    public class FadingLog : MonoBehaviour
    {
        public int Order;
        private UnityEngine.UI.Text _text;
        private float _alpha;

        private void Start()
        {
            _text = GetComponent<UnityEngine.UI.Text>();
            _alpha = 0f;
            _text.canvasRenderer.SetAlpha(_alpha);
        }

        private void Update()
        {
            // Lerping by a per-frame fraction gives an exponential decay; at 60 fps, each frame
            // removes about 0.4% of the remaining alpha.
            _alpha = Mathf.Lerp(_alpha, 0f, 0.25f * Time.deltaTime);
            _text.canvasRenderer.SetAlpha(_alpha);
        }

        public void SetText(string text, float alpha)
        {
            // SetText may be called before Start, for example from Initialize, so the Text
            // component is fetched here if it is still missing.
            if (_text == null)
            {
                _text = GetComponent<UnityEngine.UI.Text>();
            }
            _text.text = text;
            _alpha = alpha;
        }

        public string GetText => _text.text;

        public float GetAlpha => _alpha;
    }

    public class FadingLogger : IInitializable
    {
        private List<FadingLog> _fadingLogs;
        
        public FadingLogger(SignalBus signalBus)
        {
            signalBus.Subscribe<AreaDamageSignal>(signal =>
            {
                if (signal.AreaDamage.HasDamage)
                {
                    LogText(signal.AreaDamage.LogText());
                }
            });
        }

        public void Initialize()
        {
            _fadingLogs = FadingLog.FindObjectsOfType<FadingLog>().ToList();
            // Sorting by Order makes slot 0 the newest line. LogText indexes slots 0 to 6, so at
            // least seven FadingLog objects must exist.
            _fadingLogs = _fadingLogs.OrderBy(p => p.Order).ToList();
            _fadingLogs.ForEach(p => p.SetText("", 0));
        }

        public void LogText(string text)
        {
            // The copies run from the bottom up, so each slot reads its neighbor before that
            // neighbor is overwritten; the oldest text, in slot 6, is dropped.
            _fadingLogs[6].SetText(_fadingLogs[5].GetText, _fadingLogs[5].GetAlpha);
            _fadingLogs[5].SetText(_fadingLogs[4].GetText, _fadingLogs[4].GetAlpha);
            _fadingLogs[4].SetText(_fadingLogs[3].GetText, _fadingLogs[3].GetAlpha);
            _fadingLogs[3].SetText(_fadingLogs[2].GetText, _fadingLogs[2].GetAlpha);
            _fadingLogs[2].SetText(_fadingLogs[1].GetText, _fadingLogs[1].GetAlpha);
            _fadingLogs[1].SetText(_fadingLogs[0].GetText, _fadingLogs[0].GetAlpha);
            _fadingLogs[0].SetText(text, 1f);
        }
    }
}
