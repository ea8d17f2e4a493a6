namespace Selsatia.Sollemex.Core.Ui.Project
{
   using System;
   using System.Runtime.Serialization;
   using Selsatia.Sollemex.Universal.Exceptions;

   /// <summary>
   /// The user project collection exception.
   /// </summary>
   public class UserProjectCollectionException : ExceptionBase
   {
      #region Constructors and Destructors

      /// <summary>
      /// Initializes a new instance of the <see cref="UserProjectCollectionException"/> class.
      /// </summary>
      public UserProjectCollectionException()
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="UserProjectCollectionException"/> class.
      /// </summary>
      /// <param name="message">
      /// The message.
      /// </param>
      public UserProjectCollectionException(string message)
         : base(message)
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="UserProjectCollectionException"/> class.
      /// </summary>
      /// <param name="message">
      /// The message.
      /// </param>
      /// <param name="exception">
      /// The exception.
      /// </param>
      public UserProjectCollectionException(string message, Exception exception)
         : base(message, exception)
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="UserProjectCollectionException"/> class.
      /// </summary>
      /// <param name="serializationInfo">
      /// The serialization Info.
      /// </param>
      /// <param name="context">
      /// The context.
      /// </param>
      protected UserProjectCollectionException(SerializationInfo serializationInfo, StreamingContext context)
         : base(serializationInfo, context)
      {
      }

      #endregion
   }
}
