using System;

public static class ArrayHelper{

    /// <summary>
    /// Compares elements by ToString, so 1 and "1" count as equal; a null array or element throws.
    /// </summary>
    public static bool AreEqual(object[] A, object[] B)
    {
        // if arrays don't have the same size they are not equal
        if (A.Length != B.Length)
            return false;

        for (int i = 0; i < A.Length; i++)
        {

            if (A[i].ToString() != B[i].ToString())
                return false;

        }
        return true;
    }

    /// <summary>
    /// Returns a new array of the same element type; shrinking drops the tail, growing fills with
    /// defaults.
    /// </summary>
    public static Array ReDimPreserve(Array inputArray, int newSize)
    {
        // Get the type of the passed-in array.
        Type t = inputArray.GetType();

        // Create a second array using the new size but the original's type.
        Array outputArray = (Array)Activator.CreateInstance(t, newSize);

        // Copy all of the original elements, up to 
        // the greatest index allowed by either array.
        Array.Copy(inputArray, outputArray,
            Math.Min(inputArray.Length, outputArray.Length));

        return outputArray;
    }

    public static Array RemoveElement(Array inputArray, int elementIndex)
    {
        // Shifts later elements left in place, then drops the last slot; e.g. [a,b,c] removing 1
        // leaves the input as [a,c,c] and returns [a,c].
        for (int i = elementIndex; i < inputArray.GetUpperBound(0); i++)
        {
            inputArray.SetValue(inputArray.GetValue(i + 1), i);
        }
        return ReDimPreserve(inputArray, inputArray.GetUpperBound(0));
    }
}
