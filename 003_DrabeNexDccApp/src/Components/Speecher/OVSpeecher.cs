/*
 * Shared lookup from an integer speech type to its player. Only type 3, the template player that
 * plays prerecorded files, is registered, and any other type gives null.
 */
using DrabeNex.DccApp.Components.Speecher.Impls;
using System.Collections.Generic;

namespace DrabeNex.DccApp.Components.Speecher
{
    public class OVSpeecher
    {
        public static readonly OVSpeecher Current = new OVSpeecher();

        Dictionary<int, IOVSpeech> speechs = new Dictionary<int, IOVSpeech>();

        public OVSpeecher()
        {
            speechs.Add(3, new TemplateOVSpeech());
        }

        public IOVSpeech GetSpeech(int type)
        {
            if (speechs.ContainsKey(type))
            {
                return speechs[type];
            }
            return null;
        }
    }
}
