using System;
using System.Diagnostics;
using System.Reflection;

namespace Ralsalio.BioToolbox.NortaVia
{
  /// <summary> 
  /// Base exception, containing information on the exception thrower
  /// For internationalization purpose, the default error of every Id component diveice is 200
  /// </summary>
  [Serializable()]
  public class DeviceException : Exception
  {
    #region Constants
    /// <summary>
    /// MA_ERR_POURI = -10000
    ///- MC_GENERAL_ERROR = 10
    ///- MC_WRONG_USE = 20
    ///- MC_CALLBACK_DESINSTALLED = 30
    ///- MC_MEM_ERROR = 40
    ///- MC_TABLEAU_SATURE = 50
    ///- MC_PARAM_INC = 60
    ///- MC_ECHEC_ACQUISITION = 70
    ///- MC_IMAGE_INC = 80
    ///- MC_MOD_INC = 90
    ///- MC_ERROR_TIMEOUT = 100
    ///- MC_CAPT_INVALIDEE = 110
    ///- MC_TAILLE_BUF_INC = 120
    ///- MC_GABARIT_DOIGT_INCONNU = 130
    ///- MC_IO_ERROR = 140
    ///- MC_Exception_unlock = 150
    ///- MC_Exception_lock = 160
    ///- MC_Exception_sys_init = 170
    ///- MC_Exception_internal = 180
    /// error codes do not correspond to the one of the MA_Sensor DLL. The offset is 200.
    /// </summary>
    private const int ERROR_CODE_OFFSET = -200;
    #endregion constants

    #region Private Datas
    private int m_errorCode;
    private string m_throwingClass;
    #endregion Private Datas

    #region Public Datas
    /// <summary>
    /// Error code associated to the exception
    /// </summary>
    public int ErrorCode { get { return m_errorCode; } protected set { m_errorCode = value; } }

    /// <summary>
    /// Class name which throw the exception
    /// </summary>
    protected string ThrowingClass { get { return m_throwingClass; } set { m_throwingClass = value; } }
    #endregion Public Datas

    #region Public Accessors
    /// <summary>
    /// Function to return an error code corresponding to the intialization values
    /// </summary>
    public int InternationalizedErrorCode
    {
      get
      {
        // The match is an exact, case-sensitive compare against the full type name recorded at
        // construction. A zero code is never shifted, so "no error" stays 0.
        if (ThrowingClass == "Device.MAComm" && ErrorCode != 0)
        {
          // ERROR_CODE_OFFSET is negative, so a sensor code of 70 becomes 70 + (-200) = -130.
          return ErrorCode + ERROR_CODE_OFFSET;
        }
        else
        {
          return ErrorCode;
        }
      }
    }
    #endregion Public Accesssors

    #region Class Creation/Destruction
    /// <summary>
    /// Constructor with only a message
    /// </summary>
    /// <param name="message">tring to be returned when the exception is thrown</param>
    public DeviceException(string message) : base( message )
    {
      ErrorCode = 0;

      // Get the calling class
      StackTrace stackTrace = new StackTrace(true);
      // Frame 1 is the method that invoked this constructor. When a derived exception is built,
      // that frame is the derived constructor itself, so the derived class must set ThrowingClass
      // again.
      ThrowingClass = stackTrace.GetFrame(1).GetMethod().ReflectedType.FullName;
    }

    /// <summary>
    /// Constructor with a message and an error code
    /// </summary>
    /// <param name="message">string to be returned when the exception is thrown</param>
    /// <param name="errorCode">error code to be returned when the exception is thrown</param>
    public DeviceException(string message, int errorCode)
      : base(message)
    {
      // Any int is kept as given; only InternationalizedErrorCode applies the offset.
      ErrorCode = errorCode;

      // Get the calling class
      StackTrace stackTrace = new StackTrace(true);
      ThrowingClass = stackTrace.GetFrame(1).GetMethod().ReflectedType.FullName;
    }

    #endregion Class Creation/Destruction

  }

  /// <summary>
  /// Each constructor repeats the stack lookup because the base lookup only sees this class's own
  /// constructor.
  /// </summary>
  [Serializable()]
  public class DeviceConnectionException : DeviceException
  {
    #region Class Creation/Destruction

    /// <summary>
    /// Constructor with only a message
    /// </summary>
    /// <param name="message">tring to be returned when the exception is thrown</param>
    public DeviceConnectionException(string message)
      : base(message)
    {
      // Get the calling class
      StackTrace stackTrace = new StackTrace(true);
      // Replaces the value set by the base constructor with the class that actually created this
      // exception.
      ThrowingClass = stackTrace.GetFrame(1).GetMethod().ReflectedType.FullName;
    }

    /// <summary>
    /// Constructor with a message and an error code
    /// </summary>
    /// <param name="message">string to be returned when the exception is thrown</param>
    /// <param name="errorCode">error code to be returned when the exception is thrown</param>
    public DeviceConnectionException(string message, int errorCode)
      : base(message)
    {
      // The base constructor called here sets ErrorCode to 0, so the code must be assigned after
      // it.
      ErrorCode = errorCode;

      // Get the calling class
      StackTrace stackTrace = new StackTrace(true);
      ThrowingClass = stackTrace.GetFrame(1).GetMethod().ReflectedType.FullName;
    }

    #endregion Class Creation/Destruction
  }

}
