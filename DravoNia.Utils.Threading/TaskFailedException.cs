/*
 * Custom exception with the four standard constructors, including the protected serialization
 * constructor that Serializable exceptions use when deserialized.
 */
using System;
using System.Runtime.Serialization;

namespace DravoNia.Utils.Threading
{
  [Serializable]
  public class TaskFailedException : Exception
  {
    public TaskFailedException()
    {
    }

    public TaskFailedException(string message)
      : base(message)
    {
    }

    public TaskFailedException(string message, Exception inner)
      : base(message, inner)
    {
    }

    protected TaskFailedException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }
  }
}
