using System;
using System.Globalization;
using System.Runtime.Serialization;
using At.Soldera.Sms2.Shared.Base;
using MongoDB.Bson.Serialization.Attributes;
using At.Soldera.Sms2.Shared.DynamicObjects.Element;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Message
{
  /// <summary>
  /// This is a three-part code ordered as category/function/status. As a struct, every assignment,
  /// property read or argument pass produces an independent copy.
  /// </summary>
  [Serializable]
  [CustomProtoContract(true)]
  [DataContract]
  [BsonIgnoreExtraElements]
  public struct MessageCode:IEquatable<MessageCode>, IComparable<MessageCode>, ICloneable, IComparable
  {
    /// <summary>
    /// Die Identifikation der Downlink SMS2 Nachrichtentypen
    /// </summary>
    public static readonly Int32 DownlinkSms2Category = (Int32)MessageCodeCategory.Downlink;
    public static readonly Int32 DownlinkSms1Category = (Int32)MessageCodeCategory.DownlinkSms1;

    /// <summary>
    /// Empty is -1/-1/-1 and differs from Hidden, which is -1/0/0. Both have a negative category,
    /// which IsStateChanging treats as state changing.
    /// </summary>
    private static readonly MessageCode EmptyMessageCode = new MessageCode(-1, -1, -1);

    public static MessageCode Empty
    {
      // This returns a copy, so calling a setter on the result never alters the shared Empty
      // value.
      get { return EmptyMessageCode; }
    }

    public static MessageCode UnkownState
    {
      get { return new MessageCode((Int32)MessageCodeCategory.UnkownState, 0, 0); }
    }

    public static MessageCode Created
    {
      get { return new MessageCode(1000, 0, 0); }
    }

    public static MessageCode Hidden
    {
      get { return new MessageCode(-1, 0, 0); }
    }

    #region fields

    private Int32 status;
    private Int32 function;

    #endregion

    #region private fields
    private Int32 category;
    #endregion

    #region Public properties

    [DataMember]
    [CustomProtoMember(Order = 1, IsRequired = true)]
    public Int32 Category
    {
      get { return category; }
      set
      {
        if (value == category)
          return;

        category = value;
      }
    }
    
    /// <summary>
    /// bestimmt die Function bei der Übermittlung eines Downlink
    /// </summary>
    [DataMember]
    [CustomProtoMember(Order = 2, IsRequired = true)]
    public Int32 Function
    {
      get { return function; }
      set
      {
        if (value == function)
          return;

        function = value;
      }
    }

    [CustomProtoMember(Order = 3, IsRequired = true)]
    [DataMember]
    public Int32 Status
    {
      get { return status; }
      set
      {
        if (value == status)
          return;

        status = value;
      }
    }

    #endregion


    #region public properties calculated
    [IgnoreDataMember]
    public Boolean IsStateChanging
    {
      // Ranges: any category below 10000, including negatives, is state changing. 10000 to 99999
      // is non-state changing. 100000 and above is neither, so both flags are false.
      get { return category < 10000; }
    }

    [IgnoreDataMember]
    public Boolean IsNonStateChanging
    {
      get { return category >= 10000 && category < 100000; }
    }

    [IgnoreDataMember]
    public Boolean IsUplink
    {
      // This is the exact complement of IsDownlink. Either downlink category counts as downlink,
      // and every other category, including Empty, counts as uplink.
      get { return Category != DownlinkSms2Category && Category != DownlinkSms1Category; }
    }

    [IgnoreDataMember]
    public Boolean IsDownlink
    {
      get { return Category == DownlinkSms2Category || Category == DownlinkSms1Category; }
    }
 
    #endregion

    #region Constructors
    /// <summary>
    /// parametrized constructor
    /// </summary>
    public MessageCode(MessageCode sc)
    {
      status = sc.status;
      function = sc.function;
      category = sc.category;
    }

    /// <summary>
    /// parametrized constructor
    /// </summary>
    public MessageCode(Int32 category,Int32 function, Int32 status)
    {
      this.function = function;
      this.status = status;
      this.category = category;
    }

    /// <summary>
    /// Constructor for Downlink statecodes only (category is DownlinkSms2Category)
    /// </summary>
    public MessageCode(Int32 function, Int32 status)
    {
      this.function = function;
      this.status = status;
      // The two-argument form always uses the SMS2 downlink category and never the SMS1 one.
      this.category = DownlinkSms2Category;
    }
    #endregion

    /// <summary>
    /// Setter for Status
    /// </summary>
    public void SetStatus(Int32 st)
    {
      // These setters mutate this instance only. Called on a copy, such as a property result or a
      // readonly field, the change is lost.
      Status = st;
    }

    /// <summary>
    /// Setter for Function
    /// </summary>
    public void SetFunction(Int32 func)
    {
      Function = func;
    }


    /// <summary>
    /// Setter for Category
    /// </summary>
    public void SetCategory(Int32 cat)
    {
      Category = cat;
    }

    /// <summary>
    /// Implementation of not equals operator for struct MessageCode
    /// </summary>
    public static Boolean operator !=(MessageCode left, MessageCode right)
    {
      return !left.Equals(right);
    }
    
    /// <summary>
    /// ToString Override
    /// </summary>
    /// <returns>Formatted string</returns>
    override public String ToString()
    {
      return String.Format(CultureInfo.InvariantCulture, "{0}/{1}/{2}", category, function, status);
    }

    /// <summary>
    /// Implementation of equals operator for struct MessageCode
    /// </summary>
    public static Boolean operator ==(MessageCode left, MessageCode right)
    {
      return left.Equals(right);
    }
    
    /// <summary>
    ///  GetHashCode Override
    /// </summary>
    /// <returns>Hash Code</returns>
    public override int GetHashCode()
    {
// ReSharper disable NonReadonlyFieldInGetHashCode
      return (Category << 14) ^ (Function << 8) ^ Status;
// ReSharper restore NonReadonlyFieldInGetHashCode
    }

    /// <summary>
    /// Equals Implementation
    /// </summary>
    /// <param name="other">Object to Compare</param>
    /// <returns>True if the Objects are the same</returns>
    public Boolean Equals(MessageCode other)
    {
      // ReSharper disable NonReadonlyFieldAccessWithinGetHashCode

      return category == other.Category &&
        function == other.Function &&
        status == other.Status;  
       
      // ReSharper restore NonReadonlyFieldAccessWithinGetHashCode
    }

    /// <summary>
    /// Equals Override
    /// </summary>
    public override Boolean Equals(Object obj)
    {
      // Only a boxed MessageCode can match. Null and other types return false.
      return obj is MessageCode && Equals((MessageCode)obj);
    }

    /// <summary>
    /// Compares with another Object
    /// </summary>
    /// <param name="other">MessageCode object to compare</param>
    /// <returns>Return value of CompareTo</returns>
    public Int32 CompareTo(MessageCode other)
    {
      //für die interne Sortierung ist die Category uninterressant
      if(function == other.function)
        return status == other.status ? category.CompareTo(other.category) : status.CompareTo(other.status);

      // Function decides first, then status, and category breaks ties only when both are equal.
      // For example, 5/1/2 sorts before 1/2/0 because function 1 < 2. All three fields take part,
      // so the result is 0 exactly when Equals is true.
      return function.CompareTo(other.function);
    }

    #region Implementation of IComparable

    Int32 IComparable.CompareTo(Object obj)
    {
      // The type must match exactly. A null argument fails at GetType with NullReferenceException
      // before the ArgumentException is reached.
      if (obj.GetType() != typeof(MessageCode))
      {
        throw new ArgumentException("Argument is not a MessageCode object.", "obj");
      }

      return CompareTo((MessageCode)obj);
    }
    #endregion

    /// <summary>
    /// Clone Override
    /// </summary>
    /// <returns>Cloned Object</returns>
    public Object Clone()
    {
      // All fields are Int32, so the boxed clone is a full independent copy.
      return this.MemberwiseClone();
    }
  
  }
  
}
