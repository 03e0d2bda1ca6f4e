/*
 * Mutable holder for request fields in which ID, ResCode, PaymentID and PayerID are nullable and
 * start as null. DateTime is fixed from the local clock when the object is constructed and has no
 * setter.
 */
using System;

namespace PaymentModel
{
  public class PayRequest
  {
    private int? id;
    private long orderID;
    private string localDate;
    private string localTime;
    private string additionalData;
    private int? resCode;
    private string refID;
    /// <summary>
    /// Set once per instance at construction from local time, not UTC, so values taken on machines
    /// in different time zones are not directly comparable.
    /// </summary>
    private System.DateTime dateTime = System.DateTime.Now;
    private long? paymentID;
    private long? payerID;

    public int? ID
    {
      get { return id; }
      set { id = value; }
    }
    public long OrderID
    {
      get { return orderID; }
      set { orderID = value; }
    }
    /// <summary>
    /// Free-form strings with no format check; they are independent of the DateTime property.
    /// </summary>
    public string LocalDate
    {
      get { return localDate; }
      set { localDate = value; }
    }
    public string LocalTime
    {
      get { return localTime; }
      set { localTime = value; }
    }
    public string AdditionalData
    {
      get { return additionalData; }
      set { additionalData = value; }
    }
    public int? ResCode
    {
      get { return resCode; }
      set { resCode = value; }
    }
    public string RefID
    {
      get { return refID; }
      set { refID = value; }
    }
    public long? PaymentID
    {
      get { return paymentID; }
      set { paymentID = value; }
    }
    /// <summary>
    /// Read-only, because only the field initializer assigns it, so an instance rebuilt later
    /// through the setters carries its own creation time, not an earlier one.
    /// </summary>
    public DateTime DateTime
    {
      get { return dateTime; }
    }
    public long? PayerID
    {
      get { return payerID; }
      set { payerID = value; }
    }
  }
}
