/*
 * An exception that carries an error text and details as separate properties, while its base
 * Message keeps the default text.
 */
using System;

namespace CYDARA.Storage
{
    public class FileOperationException : Exception
    {
        private string _error;
        private string _details;

        public string Error { get { return _error; } }
        public string Details { get { return _details; } }

        public FileOperationException(string error, string details)
        {
            _error = error;
            _details = details;
        }
    }
}
