using System;

public class PepException : Exception
{
    private string msg;
    public PepException(string message)
    {
        this.msg = message;
    }
    /// <summary>
    /// This hides Exception.Message. Read through an Exception reference, the base default message
    /// appears instead of msg.
    /// </summary>
    public string Message
    {
        get { return this.msg; }
    }
}
