/*
 * Delegate type that calls a target object with any number of arguments and returns an object.
 */
using System;

namespace WelroLio.Core.Utility
{
    public delegate Object GenericInvoker(Object target, params object[] arguments);
}
