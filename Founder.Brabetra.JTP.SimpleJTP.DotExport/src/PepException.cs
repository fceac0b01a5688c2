using System;

public class PepException : Exception
{
    private string msg;
    public PepException(string message)
        : base(message)
    {
        this.msg = message;
    }
    /// <summary>
    /// This hides Exception.Message; read through an Exception reference, the base gives the same
    /// text.
    /// </summary>
    public string Message
    {
        get { return this.msg; }
    }
}
