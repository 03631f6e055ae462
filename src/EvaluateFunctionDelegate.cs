/*
 * Delegate type: evaluates a named function over any number of arguments, returning a Symbol.
 */
using System;

namespace JointDesignUtils
{
    public delegate Symbol EvaluateFunctionDelegate(String name, params Object[] args);
}
