/*
 * A mutable pair of a string and a validity flag, both set by the constructor.
 */
using System;

namespace JointDesignUtils
{
    public class Word
    {
        public Word(String s, Boolean isValid)
        {
            this.word = s;
            this.IsValid = isValid;
        }

        public String word { get; set; }
        public Boolean IsValid { get; set; }
    }
}
