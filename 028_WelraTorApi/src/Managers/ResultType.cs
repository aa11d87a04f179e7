/*
 * Two-value selector, JSON or String; JSON is the default value 0.
 */
using Utility.Status;
using System;

namespace WelraTor.Api.Managers
{
    public enum ResultType
    {
        JSON,
        String
    }
}
