using System;
using System.Diagnostics;
using System.Reflection;

namespace QUALALIA.BaseServices.LogEngine
{
    /// <summary>
    /// Marks the span of a method in System.Diagnostics.Trace, from construction to Dispose, and
    /// writes errors and notes of that span there.
    /// </summary>
    public class Tracer : IDisposable
    {
        private readonly string scope;

        /// <summary>
        /// The span is named after the calling method.
        /// </summary>
        public Tracer()
        {
            MethodBase method = new StackFrame(1).GetMethod();
            scope = (method == null) ? "?" : method.DeclaringType.Name + "." + method.Name;
            Trace.WriteLine("Enter " + scope);
        }

        public Tracer(string scope)
        {
            this.scope = scope;
            Trace.WriteLine("Enter " + scope);
        }

        public void WriteErrorLine(Exception exception)
        {
            Trace.TraceError("{0}: {1}", scope, exception);
        }

        public void WriteTraceLine(string text)
        {
            Trace.WriteLine(scope + ": " + text);
        }

        public void Dispose()
        {
            Trace.WriteLine("Leave " + scope);
        }
    }
}
