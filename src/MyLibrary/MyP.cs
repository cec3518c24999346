/*
 * Stores one value per member of an enum type in an object array, using the enum's integer value
 * as the index. The typed subclasses cast on the way in and out, so callers get an int, string or
 * float back. The array length comes from the enum passed to the constructor, so with a
 * parameterless constructor p stays null until it is assigned.
 */
using System;
using UnityEngine;

namespace MyLibrary
{
    public class MyP
    {
        public System.Type e;
        public object[] p;

        public MyP()
        {

        }

        public MyP(System.Type e)
        {
            this.e = e;
            // Gives one slot per enum member. Indexing works when the enum's values run from 0 to
            // count-1.
            p = new object[Enum.GetNames(e).Length];
        }
        public object Get(object e)
        {
            // Unboxes e to int for the index. A slot that was never set returns null.
            return p[(int)e];
        }

        public void Set(object e, object x)
        {
            p[(int)e] = x;
        }
    }

    public class MyPInt : MyP
    {
        public MyPInt()
        {

        }

        public MyPInt(System.Type e) : base(e)
        {

        }

        public new int Get(object e)
        {
            // Unboxing null to int throws, so a slot must be Set before it is read through this
            // getter.
            return (int)base.Get(e);
        }

        public void Set(object e, int x)
        {
            // The cast to object sends the call to the base Set instead of back into this
            // overload.
            Set(e, (object)x);
        }

    }

    public class MyPString : MyP
    {
        public MyPString()
        {

        }

        public MyPString(System.Type e) : base(e)
        {

        }

        public new string Get(object e)
        {
            return (string)base.Get(e);
        }

        public void Set(object e, string x)
        {
            Set(e, (object)x);
        }

    }

    public class MyPfloat : MyP
    {
        public MyPfloat()
        {

        }

        public MyPfloat(System.Type e) : base(e)
        {

        }

        public new float Get(object e)
        {
            return (float)base.Get(e);
        }

        public void Set(object e, float x)
        {
            Set(e, (object)x);
        }

    }
}
