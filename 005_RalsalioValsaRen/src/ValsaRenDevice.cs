using System;
using Ralsalio.RalsalioAcquisition;
using ACTIVE_MACILib;

namespace Ralsalio.ValsaRen
{
    /// <summary>
    /// The ValsaRen implementation of the IEnrollmentDevice interface.
    /// </summary>
    public class ValsaRenDevice : IEnrollmentDevice
    {
        //Local constants
        const short ILVOK = 0;

        //local attributes to store parameters
        bool m_Consolidation;
        ushort m_Timeout;
        string m_IPAddress;
        string m_Port;
        CoderAlgorithm m_CoderAlgorithm;
        TemplateFormat m_TemplateType;
        ACTIVE_MACILib.MATerminalClass m_MATerminal;
        MARecord m_Record;

        /// <summary>
        /// Construct the ValsaRenDevice Object.
        /// </summary>
        public ValsaRenDevice()
        {
            // These defaults match the only values the setters accept, except the timeout, which
            // SetTimeout can change within 0 to 29 seconds.
            m_Consolidation = true;
            m_CoderAlgorithm = CoderAlgorithm.M2SYS_RALSALIO;
            m_TemplateType = TemplateFormat.FORMAT_PK;
            m_Timeout = 15;
            // One terminal object is kept for the lifetime of the device, and each call
            // reconfigures its address before use.
            m_MATerminal = new MATerminalClass();
            m_Record = new MARecordClass();
        }

        /// <summary>
        /// Enrolls a fingerprint to retrieve a template with the desired quality.
        /// </summary>
        /// <returns>The EnrollmentResult. The availability of the template depends on the ErrorCode.</returns>
        /// <remarks>The SecurityLevel and the TemplateType are unique per instance of the ValsaRenDevice class.</remarks>
        /// <exception cref="TimeoutException">No finger detected after waiting for a period set with SetTimeout().</exception>
        /// <exception cref="CommunicationException">The communication with the ValsaRen terminal failed.</exception>
        /// <exception cref="EnrollmentException">Enrollment failed.</exception>
        /// <exception cref="LicenseException">The Enrollment SDK license not detected.</exception>
        public EnrollmentResult Enroll()
        {
            EnrollmentResult l_v_Result = new EnrollmentResult();
            int l_v_temp = -1;

            //Check MACILicense
            m_MATerminal.GetLicenseStatus(ref l_v_temp);
            if (l_v_temp != ILVOK)
            {
                throw new LicenseException("The MACI license is missing.");
            }

            // The connection is set up on every enrollment, so changing the active device takes
            // effect on the next call.
            ConnectToDevice();
            l_v_Result.TemplateFormat = TemplateFormat.FORMAT_PK;
            l_v_Result.Template = CaptureFinger();
            // The terminal returns no quality score here, so the quality is always reported as
            // 100.
            l_v_Result.TemplateQuality = 100;
            return l_v_Result;
        }
        
       
       /// <summary>
        /// Enrolls a fingerprint to capture it and match against the template given.
        /// </summary>
        /// <returns>The VerifyResult. The availability of the template depends on the ErrorCode.</returns>
        /// <remarks>The SecurityLevel and the TemplateType are unique per instance of the ValsaRenDevice class.</remarks>
        /// <exception cref="TimeoutException">No finger detected after waiting for a period set with SetTimeout().</exception>
        /// <exception cref="CommunicationException">The communication with the ValsaRen terminal failed.</exception>
        /// <exception cref="EnrollmentException">Enrollment failed.</exception>
        /// <exception cref="LicenseException">The Enrollment SDK license not detected.</exception>
        /// <exception cref="NULLParameterException">The template is null.</exception>
        /// <exception cref="InvalidTemplateException">The template is not valid.</exception>
        public VerifyResult CaptureVerify(byte[] i_x_ReferenceTemplate)
        {
            VerifyResult l_v_Result = new VerifyResult();
            int l_v_temp = -1;

            //Check MACILicense
            m_MATerminal.GetLicenseStatus(ref l_v_temp);
            if (l_v_temp != ILVOK)
            {
                throw new LicenseException("The MACI license is missing.");
            }

            ConnectToDevice();

            // A non-match is still a successful call. Status is ACQ_OK in both branches, and only
            // AuthenticationScore tells the results apart: 0 for no match, 1 for a match.
            if(AuthenticateUser(i_x_ReferenceTemplate).Equals(false))
            {
                l_v_Result.Status = ErrorCodes.ACQ_OK;
                l_v_Result.AuthenticationScore = 0;                    
            }
            else
            {
                l_v_Result.Status = ErrorCodes.ACQ_OK;
                l_v_Result.AuthenticationScore = 1;
            }

            l_v_Result.TemplateFormat = TemplateFormat.FORMAT_PK;
            return l_v_Result;    
        }           

        /// <summary>
        /// Enroll a fingerprint to retrieve a template. 
        /// </summary>
        /// <returns>A byte []. The buffer that contains the template.</returns>
        /// <exception cref="TimeoutException">No finger detected after waiting for a period set with SetTimeout().</exception>
        /// <exception cref="EnrollmentException">Enrollment failed.</exception>
        private byte[] CaptureFinger()
        {
            int l_v_Ret;
            // A new record is created for each capture, so a template from an earlier call is
            // never returned.
            MARecordClass l_v_Record = new MARecordClass();
            short l_v_TerminalResult = 0;
            int l_v_Score = 0;            
            short l_v_Index = 0;
            short l_v_Status=0;
        
            // The timeout is sent in milliseconds. With the default 15 seconds this is 15000.
            // SetTimeout caps it at 29, so the value stays at or below 29000.
            l_v_Ret = m_MATerminal.EnrolAndExport(l_v_Record, 0, 0, 1, 
                                                   0, 1, ref l_v_TerminalResult,ref l_v_Score,
                                                   ref l_v_Index, ref l_v_Status, m_Timeout*1000, 0);

            // A nonzero return code and a nonzero terminal result are both failures. Only return
            // code 5 is reported as a timeout; every other failure, including a zero return code
            // with a nonzero terminal result, becomes an EnrollmentException.
            if (l_v_Ret != ILVOK || l_v_TerminalResult != 0)
            {
                if (l_v_Ret == 5)
                {
                    throw new Ralsalio.RalsalioAcquisition.TimeoutException();
                }
                else
                {
                    throw new EnrollmentException();
                }
            }

            // The template is read back from the "PK0" parameter of the record that the terminal
            // filled. The cast to byte[] throws InvalidCastException if the terminal stored
            // another type there.
            object l_v_Object = new object();
            l_v_Record.GetParam("PK0", ref l_v_Object);
            return (byte[])l_v_Object;

        }

        /// <summary>
        /// Match the template passed with the captured user.
        /// </summary>
        /// <returns>A boolean indicating whether the templates match.</returns>
        /// <exception cref="NULLParameterException">The template is null.</exception>
        /// <exception cref="InvalidTemplateException">The template is not valid.</exception>
        /// <exception cref="TimeoutException">No finger detected after waiting for a period set with SetTimeout().</exception>
        /// <exception cref="VerificationException">Verification failed.</exception>
        private bool AuthenticateUser(byte[] i_x_ReferenceTemplate)
        {
            short l_v_Authentication = 0;
            int l_v_Ret = 0;
            bool l_v_Result;
            // The reference template goes into a new record for each call, as finger 1.
            MARecordClass l_v_Record = new MARecordClass();

            // A null template and an empty template are rejected before anything is sent to the
            // terminal.
            if (i_x_ReferenceTemplate == null)
            {
                throw new NULLParameterException();
            }

            if (i_x_ReferenceTemplate.Length == 0)
            {
                throw new InvalidTemplateException();
            }

            // A template the record refuses is reported as InvalidTemplateException, whatever
            // exception AddFinger raised.
            try
            {
                l_v_Record.AddFinger(i_x_ReferenceTemplate, 1); 
            }
            catch (Exception)
            {
                throw new InvalidTemplateException();
            }            

            // The reference template is matched on the terminal. As in CaptureFinger, return code
            // 5 maps to TimeoutException and any other nonzero code maps to VerificationException.
            l_v_Ret = m_MATerminal.Authenticate(l_v_Record, 5, 0, ref l_v_Authentication,
                                         m_Timeout * 1000, 0, 29000);
            if (l_v_Ret != ILVOK)
            {
                if (l_v_Ret == 5)
                {
                    throw new Ralsalio.RalsalioAcquisition.TimeoutException();
                }
                else
                {
                    throw new VerificationException();
                }
            }

            // Only an authentication value of exactly 1 counts as a match. Any other value is a
            // non-match.
            if (l_v_Authentication == 1)
            {
                l_v_Result = true;
            }
            else
            {
                l_v_Result = false;
            }

            return l_v_Result;
        }


        /// <summary>
        /// Connect to device. 
        /// </summary>
        /// <exception cref="CommunicationException">An error occured while communicating with the device.</exception>     
        private void ConnectToDevice()
        {
            short l_v_Status = 0;

            // These parameter names are the ones the terminal library expects and are passed
            // unchanged. Ping waits 5000 ms, and any status other than ILVOK becomes a
            // CommunicationException.
            m_MATerminal.SetParam("IPADRESS", m_IPAddress);
            m_MATerminal.SetParam("PORTNUMBER", m_Port);
            l_v_Status = m_MATerminal.Ping(5000);
            if (l_v_Status != ILVOK)
            {
                throw new CommunicationException();
            }
        }

        public string[] GetConnectedDevices()
        {
            // No device discovery is offered. The terminal is chosen only through SetActiveDevice.
            return new string[0];
        }

        public void CancelAcquisition()
        {
            throw new MethodNotImplementedException();
        }

        /// <summary>
        /// Set the ValsaRen terminal timeout.
        /// </summary>
        /// <param name="i_Timeout">ValsaRen terminal timeout expressed in seconds.</param>
        /// <remarks>The value should be between 0 and 29 seconds.</remarks>        
        /// <exception cref="InvalidParameterException">The timeout value is above 29 or below 0.</exception>
        public void SetTimeout(ushort i_Timeout)
        {
            // Values of 30 seconds or more are rejected, which keeps the millisecond timeout sent
            // to the terminal at or below 29000.
            if (i_Timeout >= 30 || i_Timeout < 0)
            {
                throw new InvalidParameterException("Acquisition timeout should be between 0 and 29 seconds.");
            }
            else
            {
                m_Timeout = i_Timeout;
            }
        }

        /// <summary>
        /// Get the terminal timeout.
        /// </summary>
        /// <returns>An unsigned short indicating the terminal timeout. Expressed in seconds.</returns>
        public ushort GetTimeout()
        {
            return m_Timeout;
        }

        /// <summary>
        /// Set the active device.
        /// </summary>
        /// <exception cref="InvalidParameterException">The string identifier doesn't correspond to a valid fingerprint device.</exception>
        public void SetActiveDevice(string i_ActiveDeviceIdentifier)
        {
            string[] l_v_SplittedEx = new string[4];

            // Both null and empty identifiers raise NULLParameterException, not
            // InvalidParameterException.
            if (string.IsNullOrEmpty(i_ActiveDeviceIdentifier))
            {
                throw new NULLParameterException();
            }

            // Only identifiers in the TCP form that GetActiveDevice rebuilds are accepted, so a
            // value read from GetActiveDevice can be passed back here.
            if (i_ActiveDeviceIdentifier.StartsWith("TCP;IP_Address=") &&
                i_ActiveDeviceIdentifier.Contains(";Port="))
            {
                // The identifier is split on '=' first. For example, "TCP;IP_Address=A;Port=P"
                // gives ["TCP;IP_Address", "A;Port", "P"], so index 2 holds the port. Index 1 is
                // then split on ';', and its first piece "A" is the IP address. An identifier with
                // any other '=' in it shifts these indices.
                l_v_SplittedEx = i_ActiveDeviceIdentifier.Split(new char[] { '=' });
                m_Port = l_v_SplittedEx[2];
                l_v_SplittedEx = l_v_SplittedEx[1].Split(new char[] { ';' });
                m_IPAddress = l_v_SplittedEx[0];
            }
            else
            {
                throw new InvalidParameterException();
            }

        }

        /// <summary>
        /// Get the current device used.
        /// </summary>
        /// <returns>The string identifier of the current device.</returns>
        public string GetActiveDevice()
        {
            // The IP address and port are null until SetActiveDevice succeeds, and string
            // concatenation turns null into empty text in the result.
            return "TCP;IP_Address=" + m_IPAddress + ";Port=" + m_Port;
        }

        /// <summary>
        /// Set the CoderAlgorithm to use for biometric encoding.
        /// </summary>
        /// <param name="i_CoderAlgorithm">An element of the CoderAlgorithm enumeration.</param>
        /// <exception cref="InvalidParameterException">The CoderAlgorithm value isn't supported.</exception>
        public void SetCoderAlgorithm(CoderAlgorithm i_CoderAlgorithm)
        {
            // Only M2SYS_RALSALIO is accepted. Since the stored value never changes,
            // GetCoderAlgorithm always returns it.
            if (i_CoderAlgorithm != CoderAlgorithm.M2SYS_RALSALIO)
            {
                throw new Ralsalio.RalsalioAcquisition.InvalidParameterException();
            }
        }

        /// <summary>
        /// Get the CoderAlgorithm currently used for biometric encoding.
        /// </summary>
        /// <returns>An element of the CoderAlgorithm enumeration.</returns>
        public CoderAlgorithm GetCoderAlgorithm()
        {
            return m_CoderAlgorithm;
        }

        /// <summary>
        /// Set the window handle where the image will be displayed.
        /// </summary>
        /// <param name="i_Handle">The window handle.</param>
        /// <remarks>You should obtain the handle by using the Handle property of your Form, Control or Window or any System.IntPtr handle to a valid window. It may also be a .NET Handle.</remarks>
        public void SetDisplayHandle(IntPtr i_Handle)
        {
            throw new Ralsalio.RalsalioAcquisition.MethodNotImplementedException();
        }

        /// <summary>
        /// Get the window handle where the image will be displayed.
        /// </summary>
        /// <returns>The window handle.</returns>
        public IntPtr GetDisplayHandle()
        {
            throw new Ralsalio.RalsalioAcquisition.MethodNotImplementedException();
        }

        /// <summary>
        /// Get the value of the consolidation parameter.
        /// </summary>
        /// <returns>True if consolidation is activated. False otherwise.</returns>
        public bool GetConsolidation()
        {
            return m_Consolidation;
        }

        /// <summary>
        /// Set the consolidation parameter.
        /// </summary>
        /// <param name="i_Consolidation">The consolidation parameter for Enrollment.</param>
        /// <exception cref="InvalidParameterException">Consolidation parameter set to false.</exception>
        public void SetConsolidation(bool i_Consolidation)
        {
            // Consolidation can only stay on. Passing false throws, and the stored value stays
            // true.
            if (!i_Consolidation)
            {
                throw new InvalidParameterException("Consolidation must be activated.");
            }
            m_Consolidation = i_Consolidation;
        }


        public bool GetJuvenileMode()
        {
            throw new Ralsalio.RalsalioAcquisition.MethodNotImplementedException();
        }

        public void SetJuvenileMode(bool i_JuvenileMode)
        {
            throw new Ralsalio.RalsalioAcquisition.MethodNotImplementedException();
        }

        /// <summary>
        /// Set the template format.
        /// </summary>
        /// <exception cref="InvalidParameterException">The format is not <value>FORMAT_PK</value>. It is not supported by the devices.</exception>
        public void SetTemplateFormat(TemplateFormat i_TemplateFormat)
        {
            // Only FORMAT_PK is accepted, and the stored format is never changed, so
            // GetTemplateFormat always returns FORMAT_PK.
            if (i_TemplateFormat != TemplateFormat.FORMAT_PK)            
            {
                throw new InvalidParameterException("Invalid Template Format");
            }
        }

        /// <summary>
        /// Get the Template format used for enrollment.
        /// </summary>
        /// <returns>An element of the TemplateFormat enum.</returns>
        public TemplateFormat GetTemplateFormat()
        {
            return m_TemplateType;
        }

        /// <summary>
        /// Register delegate function.
        /// </summary>
        /// <param name="FingerEvent">A delegate to a FingerEvent function.</param>
        public void RegisterFingerEvent(FingerEventHandler FingerEvent)
        {
            throw new Ralsalio.RalsalioAcquisition.MethodNotImplementedException();
        }

        /// <summary>
        /// Unregister delegate function.
        /// </summary>
        /// <param name="FingerEvent">A delegate to a FingerEvent function.</param>
        public void UnregisterFingerEvent(FingerEventHandler FingerEvent)
        {
            throw new Ralsalio.RalsalioAcquisition.MethodNotImplementedException();
        }

        /// <summary>
        /// Register delegate function.
        /// </summary>
        /// <param name="EnrollmentEvent">A delegate to an EnrollmentEvent function.</param>
        public void RegisterEnrollmentEvent(EnrollmentEventHandler EnrollmentEvent)
        {
            throw new Ralsalio.RalsalioAcquisition.MethodNotImplementedException();
        }

        /// <summary>
        /// Unregister delegate function.
        /// </summary>
        /// <param name="EnrollmentEvent">A delegate to an EnrollmentEvent function.</param>
        public void UnregisterEnrollmentEvent(EnrollmentEventHandler EnrollmentEvent)
        {
            throw new Ralsalio.RalsalioAcquisition.MethodNotImplementedException();
        }

        /// <summary>
        /// Register delegate function.
        /// </summary>
        /// <param name="QualityEvent">A delegate to an QualityEvent function.</param>
        public void RegisterQualityEvent(QualityEventHandler QualityEvent)
        {
            throw new Ralsalio.RalsalioAcquisition.MethodNotImplementedException();
        }

        /// <summary>
        /// Unregister delegate function.
        /// </summary>
        /// <param name="QualityEvent">A delegate to an QualityEvent function.</param>
        public void UnregisterQualityEvent(QualityEventHandler QualityEvent)
        {
            throw new Ralsalio.RalsalioAcquisition.MethodNotImplementedException();
        }

        /// <summary>
        /// Register delegate function.
        /// </summary>
        /// <param name="ImageEvent">A delegate to an ImageEvent function.</param>
        public void RegisterImageEvent(ImageEventHandler ImageEvent)
        {
            throw new Ralsalio.RalsalioAcquisition.MethodNotImplementedException();
        }

        /// <summary>
        /// Unregister delegate function.
        /// </summary>
        /// <param name="ImageEvent">A delegate to an ImageEvent function.</param>
        public void UnregisterImageEvent(ImageEventHandler ImageEvent)
        {
            throw new Ralsalio.RalsalioAcquisition.MethodNotImplementedException();
        }

        /// <summary>
        /// Set the SecurityLevel.
        /// </summary>
        /// <param name="i_EnrollmentSecurityLevel">An element of the EnrollmentSecurityLevel enumeration.</param>
        public void SetEnrollmentSecurityLevel(EnrollmentSecurityLevel i_EnrollmentSecurityLevel)
        {
            throw new Ralsalio.RalsalioAcquisition.MethodNotImplementedException();
        }

        /// <summary>
        /// Get the current SecurityLevel.
        /// </summary>
        /// <returns>An element of the EnrollmentSecurityLevel enumeration.</returns>
        public EnrollmentSecurityLevel GetEnrollmentSecurityLevel()
        {
            throw new Ralsalio.RalsalioAcquisition.MethodNotImplementedException();
        }

        /// <summary>
        /// Set Security Level compatibility between Finger and DB "Live".
        /// </summary>
        /// <param name="i_SecurityLevelCompatibility">integer value 0<->5.</param>
        public void SetSecurityLevelCompatibility(int i_SecurityLevelCompatibility)
        {
            throw new Ralsalio.RalsalioAcquisition.MethodNotImplementedException();
        }

        /// <summary>
        /// Get Security Level compatibility between Finger and DB "Live".
        /// </summary>
        /// <returns>integer 0<->5.</returns>
        public int GetSecurityLevelCompatibility()
        {
            throw new Ralsalio.RalsalioAcquisition.MethodNotImplementedException();
        }

        /// <summary>
        /// Get the Quality threshold of the live acquired finger.
        /// </summary>
        /// <returns>integer > 0.</returns>
        public int GetQualityThreshold()
        {
            throw new Ralsalio.RalsalioAcquisition.MethodNotImplementedException();
        }

        /// <summary>
        /// Set the Quality threshold of the live acquired finger.
        /// </summary>
        /// <param name="i_QualityThreshold">integer value > 0.</param>
        public void SetLiveQualityThreshold(int i_QualityThreshold)
        {
        }

    }
}
