/*
 * Result<T> is a value-or-error carrier. It holds a plain value, an error, or a value with a
 * warning, and a small integer tag tells these apart. Callers build one by implicit conversion
 * from T, an Error, a string (taken as an error), or a tuple of value and warning. They test it by
 * converting to bool and read the message by converting to string.
 */
namespace PribeDex.Interop.StruXml.Revit
{
    internal struct Result<T>
    {
        /// <summary>
        /// State tag: 0 for a plain value, 1 for an error, 2 for a value with a warning. A
        /// default(Result&lt;T&gt;) is therefore a plain value holding default(T).
        /// </summary>
        private readonly int type;

        private readonly T value;
        private readonly Error error;
        private readonly Warning warning;

        private T Value => value;
        private Error Error => error; 
        private Warning Warning =>warning;

        private string Message
        {
            get
            {
                if (type == 1) return Error.Message;
                if (type == 2) return Warning.Message;
                // A plain value carries no message, so converting a plain value to string throws
                // here.
                throw new System.InvalidOperationException("Missing error message.");
            }
        }


        private Result(T value)
        {
            this.type = 0;
            this.value = value;
            this.error = default;
            this.warning = default;
        }
        private Result(Error error)
        {
            this.type = 1;
            this.value = default;
            this.error = error;
            this.warning = default;
        }
        /// <summary>
        /// The string becomes an Error through Error's implicit conversion, so this builds the same
        /// state as the Error constructor.
        /// </summary>
        private Result(string errorMessage)
        {
            this.type = 1;
            this.value = default;
            this.error = errorMessage;
            this.warning = default;
        }
        private Result(T value, Warning warning)
        {
            this.type = 2;
            this.value = value;
            this.error = default;
            this.warning = warning;
        }
        private Result(T value, string warningMessage)
        {
            this.type = 2;
            this.value = value;
            this.error = default;
            this.warning = warningMessage;
        }


        public static implicit operator Result<T>(T value) => new Result<T>(value);
        public static implicit operator Result<T>(Error error) => new Result<T>(error);
        /// <summary>
        /// A bare string always means an error. To attach a warning instead, pass a (value,
        /// message) tuple.
        /// </summary>
        public static implicit operator Result<T>(string errorMessage) => new Result<T>(errorMessage);
        public static implicit operator Result<T>((T value, Warning warning) warning) => new Result<T>(warning.value, warning.warning);
        public static implicit operator Result<T>((T value, string warningMessage) warning) => new Result<T>(warning.value, warning.warningMessage);
        /// <summary>
        /// The truth test checks the state: plain values and warned values are true, errors are
        /// false.
        /// </summary>
        public static implicit operator bool(Result<T> result) => result.type != 1;
        public static implicit operator string(Result<T> result) => result.Message;
    }


    internal struct Error
    {
        public string Message { get; }
        public Error(string message) => Message = message;
        public static implicit operator Error(string message) => new Error(message);
    }
    internal struct Warning
    {
        public string Message { get; }
        public Warning(string message) => Message = message;
        public static implicit operator Warning(string message) => new Warning(message);
    }
}
