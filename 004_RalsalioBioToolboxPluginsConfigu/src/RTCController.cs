/*
 * Controller handed to RTCWindow that forwards a chosen date and time, or a synchronize request,
 * to the RTCManager that created it.
 */
using System;

namespace Ralsalio.BioToolbox.Plugins.ConfigurationPlugin
{
    public class RTCController
    {
        private RTCManager mRTC;

        public RTCController(RTCManager rtc)
        {
            mRTC = rtc;
        }

        public void ModifyDateHour(DateTime dateTime)
        {
            mRTC.SetDateTime(dateTime);
        }

        public void SynchronizeDateHour()
        {
            mRTC.Synchronize();
        }
    }
}
