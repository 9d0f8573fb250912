/*
 * Exception type that adds only a message-taking constructor to Exception.
 */
using System;

namespace Assets.Scripts.IAP
{
    public class IAPException : Exception
    {
        public IAPException(string message) : base(message)
        {
        }
    }
}
