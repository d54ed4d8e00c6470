namespace PribeDex.Interop;

/// <summary>
/// Nullable<T> is a viable return type for C#, but all references are lost when we go through the different APIs and scripting languages.
/// Thus, we need a better implementation to ensure that we have proper arguments. This class is currently capable of containing a value 
/// that has to be a class as well as a possible error message.
/// </summary>
/// <typeparam name="T">The return type of the method calling this function</typeparam>
public class Result<T> where T : class
{
    public T Value { get; private set; }
    public string Message { get; private set; }

    /// <summary>
    /// Both parts may be set, for example a value together with a warning message.
    /// </summary>
    public Result(T value, string message)
    {
        Value = value;
        Message = message;
    }

    public Result(T value)
    {
        Value = value;
        Message = null;
    }

    public Result(string message)
    {
        Value = null;
        Message = message;
    }

    // Implicit conversion from T to a result
    public static implicit operator Result<T>(T value)
    {
        return new Result<T>(value);
    }

    // Implicit conversion from string to a result
    public static implicit operator Result<T>(string message)
    {
        return new Result<T>(message);
    }

    // Implicit conversion from ValueTuple<T, string> to a result
    public static implicit operator Result<T>((T, string) result)
    {
        T value = result.Item1;
        string message = result.Item2;
        return new Result<T>(value, message);
    }

    /// <summary>
    /// Useful if we want to see if the operation was successful or not
    /// </summary>
    /// <param name="instance">The Result object created by the implicit or explicit operator.</param>
    /// <returns>True if the Result object has a Value (successful operation); False otherwise.</returns>
    public static implicit operator bool(Result<T> instance)
    {
        // Success depends only on Value. A Result with a message but no value is false, and one
        // with both is true.
        return instance.Value is not null;
    }
}
