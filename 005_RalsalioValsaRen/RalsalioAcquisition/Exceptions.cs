using System;

namespace Ralsalio.RalsalioAcquisition
{
    /// <summary>The enrollment SDK licence was not found.</summary>
    public class LicenseException : Exception
    {
        public LicenseException(string message) : base(message) { }
    }

    /// <summary>No finger was detected within the timeout.</summary>
    public class TimeoutException : Exception
    {
    }

    /// <summary>The device could not be reached.</summary>
    public class CommunicationException : Exception
    {
    }

    public class EnrollmentException : Exception
    {
    }

    public class VerificationException : Exception
    {
    }

    public class NULLParameterException : Exception
    {
    }

    public class InvalidTemplateException : Exception
    {
    }

    public class InvalidParameterException : Exception
    {
        public InvalidParameterException() { }

        public InvalidParameterException(string message) : base(message) { }
    }

    public class MethodNotImplementedException : Exception
    {
    }
}
