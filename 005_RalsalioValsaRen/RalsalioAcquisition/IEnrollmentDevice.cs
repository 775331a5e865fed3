/*
 * Declares what a fingerprint driver offers its callers. Enroll returns an EnrollmentResult, and
 * CaptureVerify takes a stored reference template and returns a VerifyResult. Get/set pairs hold
 * the active device, timeout, coder algorithm, template format and security settings.
 * Register/unregister pairs attach and detach handlers for finger, enrollment, quality and image
 * events.
 */
using System;

namespace Ralsalio.RalsalioAcquisition
{
    public enum TemplateFormat
    {
        /// <summary>
        /// The only member and worth 0, so a TemplateFormat field never set explicitly already
        /// reads FORMAT_PK.
        /// </summary>
        FORMAT_PK
    }

    public enum CoderAlgorithm
    {
        M2SYS_RALSALIO
    }

    /// <summary>
    /// No named values; a value can be had only as the default or by casting an integer.
    /// </summary>
    public enum EnrollmentSecurityLevel
    {
    }

    public enum ErrorCodes
    {
        /// <summary>
        /// ACQ_OK is 0, so a new VerifyResult's Status reads ACQ_OK before anything sets it.
        /// </summary>
        ACQ_OK
    }

    /// <summary>
    /// The four delegates share one signature but are distinct types, so each Register method takes
    /// only its own type.
    /// </summary>
    public delegate void FingerEventHandler(object sender, EventArgs args);
    public delegate void EnrollmentEventHandler(object sender, EventArgs args);
    public delegate void QualityEventHandler(object sender, EventArgs args);
    public delegate void ImageEventHandler(object sender, EventArgs args);

    /// <summary>
    /// What an enrollment gives: the template, its format and its quality.
    /// </summary>
    public class EnrollmentResult
    {
        public TemplateFormat TemplateFormat;
        public byte[] Template;
        public int TemplateQuality;
    }

    /// <summary>
    /// What a verification gives: its status, the template format and the authentication score.
    /// </summary>
    public class VerifyResult
    {
        public ErrorCodes Status;
        public TemplateFormat TemplateFormat;
        public int AuthenticationScore;
    }

    /// <summary>
    /// A fingerprint device that enrolls and verifies fingers, as the programs that load a driver
    /// call it.
    /// </summary>
    public interface IEnrollmentDevice
    {
        EnrollmentResult Enroll();
        VerifyResult CaptureVerify(byte[] i_x_ReferenceTemplate);
        string[] GetConnectedDevices();
        void CancelAcquisition();
        /// <summary>
        /// An unsigned 16-bit value, so 0 to 65535.
        /// </summary>
        void SetTimeout(ushort i_Timeout);
        ushort GetTimeout();
        void SetActiveDevice(string i_ActiveDeviceIdentifier);
        string GetActiveDevice();
        void SetCoderAlgorithm(CoderAlgorithm i_CoderAlgorithm);
        CoderAlgorithm GetCoderAlgorithm();
        void SetDisplayHandle(IntPtr i_Handle);
        IntPtr GetDisplayHandle();
        bool GetConsolidation();
        void SetConsolidation(bool i_Consolidation);
        bool GetJuvenileMode();
        void SetJuvenileMode(bool i_JuvenileMode);
        void SetTemplateFormat(TemplateFormat i_TemplateFormat);
        TemplateFormat GetTemplateFormat();
        void RegisterFingerEvent(FingerEventHandler FingerEvent);
        void UnregisterFingerEvent(FingerEventHandler FingerEvent);
        void RegisterEnrollmentEvent(EnrollmentEventHandler EnrollmentEvent);
        void UnregisterEnrollmentEvent(EnrollmentEventHandler EnrollmentEvent);
        void RegisterQualityEvent(QualityEventHandler QualityEvent);
        void UnregisterQualityEvent(QualityEventHandler QualityEvent);
        void RegisterImageEvent(ImageEventHandler ImageEvent);
        void UnregisterImageEvent(ImageEventHandler ImageEvent);
        void SetEnrollmentSecurityLevel(EnrollmentSecurityLevel i_EnrollmentSecurityLevel);
        EnrollmentSecurityLevel GetEnrollmentSecurityLevel();
        void SetSecurityLevelCompatibility(int i_SecurityLevelCompatibility);
        int GetSecurityLevelCompatibility();
        int GetQualityThreshold();
        void SetLiveQualityThreshold(int i_QualityThreshold);
    }
}
