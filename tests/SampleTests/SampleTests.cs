namespace SampleTests
{
    using System;
    using NUnit.Framework;

    /// <summary>
    /// Names the output parameters of a test, as a user's test project defines it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class OutputParameters : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OutputParameters"/> class.
        /// </summary>
        /// <param name="names">The names of the output parameters.</param>
        public OutputParameters(params string[] names)
        {
            this.Names = names;
        }

        /// <summary>
        /// Gets the names of the output parameters.
        /// </summary>
        public string[] Names { get; private set; }
    }

    /// <summary>
    /// A sample NUnit test class to export.
    /// </summary>
    [TestFixture]
    public class LoginTests
    {
        /// <summary>
        /// The test cases that ALM supplies.
        /// </summary>
        public static readonly object[] ALM = { new object[] { "admin", 3 } };

        /// <summary>
        /// Other test cases.
        /// </summary>
        public static readonly object[] Users = { "guest" };

        /// <summary>
        /// A plain test.
        /// </summary>
        [Test]
        public void OpensLoginPage()
        {
        }

        /// <summary>
        /// A test whose cases come from ALM.
        /// </summary>
        /// <param name="userName">The user to log in.</param>
        /// <param name="attempts">The number of attempts.</param>
        [TestCaseSource("ALM")]
        [OutputParameters("SessionId", "Greeting")]
        public void LogsIn(string userName, int attempts)
        {
        }

        /// <summary>
        /// A test whose cases come from another source.
        /// </summary>
        /// <param name="userName">The user to log out.</param>
        [TestCaseSource("Users")]
        public void LogsOut(string userName)
        {
        }

        /// <summary>
        /// A helper that is no test.
        /// </summary>
        public void ClearCookies()
        {
        }
    }
}
