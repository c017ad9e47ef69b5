/*
 * Gives variants held as plain objects their array access, error values and arithmetic and logical
 * operators. Arrays are System.Array instances with their own lower bound for each dimension;
 * other lists count as one-dimensional, and reads and writes check the value with IsArray first.
 * Error variants are Exception instances, and HRESULT codes are turned into exceptions and back.
 * Each operator classifies its operands with FindSimpleType into one simple kind and sends the
 * work to a helper for that kind. Null handling depends on NullStrictOperations, and object
 * operands first try a matching operator method. Date arithmetic catches failures and falls back
 * to double arithmetic, keeping the exception in DelphiSystem.ExceptObject while it does.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Elrevia.Delphi;
using DelphiSystem = Elrevia.Delphi.Units.System;

namespace Elrevia.Vcl{
public partial class VariantHelper: TClassHelperBase{

    /// <summary>
    /// Builds a System.Array from a flat list of bound pairs, low then high for each dimension, so
    /// each dimension keeps the requested lower bound instead of starting at zero. Example: bounds
    /// {1, 3, 0, 4} give two dimensions with lower bounds {1, 0} and lengths {3, 5}.
    /// </summary>
    [TMethodAttribute(38u)]
    [return: Variant]
    public static System.Object ArrayCreate([System.Runtime.InteropServices.InAttribute]int[] ABounds, Type ASystemType)
    { int BoundsLength = ABounds != null ? ABounds.Length : 0;
      // Subtraction binds tighter than the bitwise and, so this tests whether the bound count is
      // odd; an odd count cannot be split into low and high pairs. A null or empty list gives -1 &
      // 1 = 1 and passes this check with zero dimensions.
      if ((BoundsLength - 1 & 1) == 0)
      { VarArrayCreateIllegalBoundsError();
      }
      int Index, Count;
      int DimCount = BoundsLength / 2;
      int[] LowBounds = new int[DimCount];
      int[] Lengths = new int[DimCount];
      // Count is the index of the last dimension; with zero dimensions it is -1 and the loop body
      // never runs.
      Count = checked(DimCount - 1);
      for (Index = 0; Index <= Count; Index++)
      { LowBounds[Index] = ABounds[checked(Index * 2)];
        // Length is high minus low plus one, so bounds 2..2 give length 1 and a high bound one
        // below the low gives length 0. A high bound lower still gives a negative length, which
        // Array.CreateInstance rejects, and checked makes extreme bounds throw OverflowException
        // rather than wrap.
        Lengths[Index] = checked(ABounds[Index * 2 + 1] - LowBounds[Index] + 1);
      }
      // ASystemType is the element type, so every element starts as that type's default value.
      return System.Array.CreateInstance(ASystemType, Lengths, LowBounds);
    }

    /// <summary>
    /// Copies the params array into a new object array, so later changes to the caller's array
    /// don't reach the result; the elements are the same references. A null argument gives an empty
    /// array.
    /// </summary>
    [TMethodAttribute(38u)]
    [return: Variant]
    public static System.Object ArrayOf([System.Runtime.InteropServices.InAttribute]params System.Object[] AValues)
    { object[] Values = new object[AValues != null ? AValues.Length : 0];
      for (int Index = 0; Index < Values.Length; Index++)
      { Values[Index] = AValues[Index];
      }
      return Values;
    }

    /// <summary>
    /// Returns 0 for anything IsArray rejects, without raising, unlike the bound and element
    /// accessors below. A System.Array reports its rank, and other lists count as one dimension.
    /// </summary>
    [TMethodAttribute(38u)]
    public static int ArrayDimCount([System.Runtime.InteropServices.InAttribute][Variant()]System. Object AValue)
    { int Result = 0;
      if (IsArray(AValue))
      { if (AValue is System.Array)
          Result = (AValue as System.Array).Rank;
        else
        if (AValue is System.Collections.IList)
          Result = 1;
        else VarInvalidArgError();
      }
      return Result;
    }

    /// <summary>
    /// ADim is 1-based and is moved to the 0-based index GetLowerBound expects; checked makes
    /// int.MinValue overflow instead of wrapping, and a dimension past the rank makes GetLowerBound
    /// throw IndexOutOfRangeException. Lists that are not System.Array are rejected here even
    /// though ArrayDimCount accepts them.
    /// </summary>
    [TMethodAttribute(38u)]
    public static int ArrayLowBound([System.Runtime.InteropServices.InAttribute][Variant()]System. Object AValue, int ADim)
    { int Result = 0;
      if (IsArray(AValue))
      { if (AValue is System.Array)
          Result = (AValue as System.Array).GetLowerBound(checked(ADim - 1));
        else VarInvalidArgError();
      } else VarNotAnArrayError();
      return Result;
    }

    /// <summary>
    /// Works like ArrayLowBound. For an array built by ArrayCreate from bounds {1, 3}, dimension 1
    /// reports 3. The -1 start value is returned only if an error helper returns.
    /// </summary>
    [TMethodAttribute(38u)]
    public static int ArrayHighBound([System.Runtime.InteropServices.InAttribute][Variant()]System. Object AValue, int ADim)
    { int Result = -1;
      if (IsArray(AValue))
      { if (AValue is System.Array)
          Result = (AValue as System.Array).GetUpperBound(checked(ADim - 1));
        else VarInvalidArgError();
      } else VarNotAnArrayError();
      return Result;
    }

    /// <summary>
    /// GetValue needs exactly one index per dimension of a System.Array, and each index is the real
    /// index within that dimension's bounds, not an offset from zero. Lists other than System.Array
    /// accept exactly one index. The result stays Unassigned if an error helper returns.
    /// </summary>
    [TMethodAttribute(38u)]
    [return: Variant]
    public static System.Object ArrayGetElement([System.Runtime.InteropServices.InAttribute][Variant()]System. Object AValue, [System.Runtime.InteropServices.InAttribute]params int[] AIndices)
    { object Result = Unassigned();
      if (IsArray(AValue))
      { if (AValue is System.Array)
          Result = (AValue as System.Array).GetValue(AIndices);
        else
        if (((AIndices != null ? AIndices.Length : 0) == 1) && AValue is System.Collections.IList)
          Result = (AValue as System.Collections.IList)[AIndices[0]];
        else VarInvalidArgError();
      } else VarNotAnArrayError();
      return Result;
    }

    /// <summary>
    /// Before a System.Array stores an element, CopyAsSystemType converts it to the array's element
    /// type, because SetValue on a typed array throws InvalidCastException for an incompatible
    /// value. A list receives AData as given, with no conversion.
    /// </summary>
    [TMethodAttribute(38u)]
    public static void ArrayPutElement([System.Runtime.InteropServices.InAttribute][Variant()]System
      . Object AValue, [System.Runtime.InteropServices.InAttribute][Variant()]System. Object AData, [System.Runtime.InteropServices.InAttribute]params int[] AIndices)
    { if (IsArray(AValue))
      { if (AValue is System.Array)
          (AValue as System.Array).SetValue(CopyAsSystemType(AData, SafeGetType(AValue).GetElementType(), true), AIndices);
        else
        if (((AIndices != null ? AIndices.Length : 0) == 1) && AValue is System.Collections.IList)
          (AValue as System.Collections.IList)[AIndices[0]] = AData;
        else VarInvalidArgError();
      } else VarNotAnArrayError();
    }

    /// <summary>
    /// Getter of the indexed Items property on a variant; it passes the indices through to
    /// ArrayGetElement unchanged.
    /// </summary>
    [SpecialName()]
    [TMethodAttribute(32u)]
    [return: Variant]
    public static System.Object get_Items([Variant]System.Object Self, [System.Runtime.InteropServices.InAttribute]params int[] AIndices)
    { return ArrayGetElement(Self, AIndices);
    }

    /// <summary>
    /// Setter of Items; here the value comes last, but ArrayPutElement takes it before the indices,
    /// so the call reorders the arguments.
    /// </summary>
    [SpecialName()]
    [TMethodAttribute(32u)]
    public static void set_Items([Variant]System.Object Self, [System.Runtime.InteropServices.InAttribute]int[] AIndices, [System.Runtime.InteropServices.InAttribute][Variant]System.Object AValue)
    { ArrayPutElement(Self, AValue, AIndices);
    }

    /// <summary>
    /// An error variant is any Exception instance held as the value; nothing else counts as an
    /// error.
    /// </summary>
    [TMethodAttribute(38u)]
    public static bool IsError([System.Runtime.InteropServices.InAttribute][Variant()]System. Object AValue)
    { return AValue is System.Exception;
    }

    /// <summary>
    /// When the value is an error, reports the exception's HResult through ExceptionHelper;
    /// otherwise AResult stays 0 and the method returns false.
    /// </summary>
    [TMethodAttribute(38u)]
    public static bool IsError([System.Runtime.InteropServices.InAttribute][Variant()]System. Object AValue, out int AResult)
    { AResult = default(int);
      bool Result = IsError(AValue);
      if (Result)
        AResult = ExceptionHelper.HResult(AValue as System.Exception);
      return Result;
    }

    /// <summary>
    /// Same test, but hands back the exception itself; AException is null when the value is not an
    /// error.
    /// </summary>
    [TMethodAttribute(38u)]
    public static bool IsError([System.Runtime.InteropServices.InAttribute][Variant()]System. Object AValue, out System.Exception AException)
    { AException = null;
      bool Result = IsError(AValue);
      if (Result)
        AException = AValue as System.Exception;
      return Result;
    }

    /// <summary>
    /// Turns an HRESULT into an error variant by letting Marshal.ThrowExceptionForHR build the
    /// matching exception and then catching it. Success codes (zero or positive) throw nothing, so
    /// for them the result stays Unassigned.
    /// </summary>
    [TMethodAttribute(38u)]
    [return: Variant]
    public static System.Object FromErrorCode([System.Runtime.InteropServices.InAttribute]int AResult)
    { object Result = Unassigned();
      try { Marshal.ThrowExceptionForHR(AResult); }
      catch (System.Exception E)
      { DelphiSystem.ExceptObject = E;
        Result = E;
        DelphiSystem.ExceptObject = null;
      }
      return Result;
    }

    /// <summary>
    /// The exception object itself becomes the variant, which is what IsError looks for; a null
    /// argument gives a null variant that IsError does not accept.
    /// </summary>
    [TMethodAttribute(38u)]
    [return: Variant]
    public static System.Object FromException([System.Runtime.InteropServices.InAttribute]System. Exception AException)
    { return AException;
    }

    /// <summary>
    /// Reverses FromException. A value that is not an exception raises a type-cast error from its
    /// VarType to the error code below, and null is returned if that helper returns.
    /// </summary>
    [TMethodAttribute(38u)]
    public static System.Exception ToException([System.Runtime.InteropServices.InAttribute][Variant()]System
      . Object AValue)
    { const int varError = 10;
      System.Exception Result;
      if (!IsError(AValue, out Result))
      { VarTypeCastError(VarType(AValue), varError);
        Result = null;
      }
      return Result;
    }

    /// <summary>
    /// Increment and decrement reuse op_Addition and op_Subtraction with a one held as an sbyte
    /// variant, so they follow all the rules of those operators, including Null handling and date
    /// arithmetic in days.
    /// </summary>
    [TMethodAttribute(32u)]
    [return: Variant]
    public static System.Object op_Increment([System.Runtime.InteropServices.InAttribute][Variant]System.Object AValue)
    { return op_Addition(AValue, op_Implicit((sbyte)1));
    }

    [TMethodAttribute(32u)]
    [return: Variant]
    public static System.Object op_Decrement([System.Runtime.InteropServices.InAttribute][Variant]System.Object AValue)
    { return op_Subtraction(AValue, op_Implicit((sbyte)1));
    }

    [SpecialName()]
    [TMethodAttribute(32u)]
    [return: Variant]
    public static System.Object op_Trunc([System.Runtime.InteropServices.InAttribute][Variant]System.Object AValue)
    { object Result = null;
      int OperandType;
      switch (FindSimpleType(AValue, out OperandType))
      { case TSimpleType.stErr:
          VarInvalidOpError("Trunc", OperandType);
          Result = Unassigned();
          break;
        case TSimpleType.stEmp:
        case TSimpleType.stBoo:
        case TSimpleType.stI32:
        case TSimpleType.stU32:
        case TSimpleType.stI64:
        case TSimpleType.stU64:
          Result = AValue;
          break;
        case TSimpleType.stNul:
          // With NullStrictOperations set, a Null operand raises an error; otherwise Null passes
          // through. Every operator below uses the same switch.
          if (NullStrictOperations)
          { VarInvalidNullOpError("Trunc");
            Result = Unassigned();
          } else Result = AValue;
          break;
        case TSimpleType.stDec:
          Result = decimal.Truncate(ToDecimal(AValue));
          break;
        case TSimpleType.stDtm:
        case TSimpleType.stDbl:
        case TSimpleType.stStr:
          Result = op_Implicit(DelphiSystem.Trunc(ToDouble(AValue)));
          break;
        case TSimpleType.stObj:
          // An object operand is passed to a Truncate method found by FindClassInvoke; if none is
          // found, an invalid-invoke error is raised.
          if (!FindClassInvoke(AValue, new string[] { "Truncate" }, new object[] { AValue }, out Result))
          { VarInvalidInvokeError("Trunc", VarType(AValue));
            Result = Unassigned();
          }
          break;
      }
      return Result;
    }

    /// <summary>
    /// Works like op_Trunc, but decimal.Round and Math.Round by default round halves to the even
    /// neighbour, so 2.5 gives 2 and 3.5 gives 4.
    /// </summary>
    [SpecialName()]
    [TMethodAttribute(32u)]
    [return: Variant]
    public static System.Object op_Round([System.Runtime.InteropServices.InAttribute][Variant]System.Object AValue)
    { object Result = null;
      int OperandType;
      switch (FindSimpleType(AValue, out OperandType))
      { case TSimpleType.stErr:
          VarInvalidOpError("Round", OperandType);
          Result = Unassigned();
          break;
        case TSimpleType.stEmp:
        case TSimpleType.stBoo:
        case TSimpleType.stI32:
        case TSimpleType.stU32:
        case TSimpleType.stI64:
        case TSimpleType.stU64:
          Result = AValue;
          break;
        case TSimpleType.stNul:
          if (NullStrictOperations)
          { VarInvalidNullOpError("Round");
            Result = Unassigned();
          } else Result = AValue;
          break;
        case TSimpleType.stDec:
          Result = decimal.Round(ToDecimal(AValue), 0);
          break;
        case TSimpleType.stDtm:
        case TSimpleType.stDbl:
        case TSimpleType.stStr:
          // The checked cast throws OverflowException for values outside the Int64 range and for
          // NaN.
          Result = op_Implicit(checked((long)Math.Round(ToDouble(AValue))));
          break;
        case TSimpleType.stObj:
          if (!FindClassInvoke(AValue, new string[] { "Round" }, new object[] { AValue }, out Result))
          { VarInvalidInvokeError("Round", VarType(AValue));
            Result = Unassigned();
          }
          break;
      }
      return Result;
    }

    /// <summary>
    /// Empty negates to a byte 0. The numeric kinds are negated in their own width where the result
    /// fits.
    /// </summary>
    [TMethodAttribute(32u)]
    [return: Variant]
    public static System.Object op_UnaryNegation([System.Runtime.InteropServices.InAttribute][Variant]System.Object AValue)
    { object Result = null;
      int OperandType;
      switch (FindSimpleType(AValue, out OperandType))
      { case TSimpleType.stErr:
          VarInvalidOpError("Negative", OperandType);
          Result = Unassigned();
          break;
        case TSimpleType.stEmp:
          Result = op_Implicit((byte)0);
          break;
        case TSimpleType.stNul:
          if (NullStrictOperations)
          { VarInvalidNullOpError("Negative");
            Result = Unassigned();
          } else Result = Null();
          break;
        case TSimpleType.stBoo:
          // The negation is checked but the narrowing to byte is not, so a negative result wraps
          // around: -1 becomes 255.
          Result = op_Implicit(unchecked((byte)checked(-BooleanAsInteger(ToBoolean(AValue)))));
          break;
        case TSimpleType.stI32:
          // checked makes int.MinValue throw OverflowException, because its positive counterpart
          // does not fit in Int32.
          Result = op_Implicit(checked(-ToInt32(AValue)));
          break;
        case TSimpleType.stU32:
          // The unsigned value is widened to long before it is negated, so 4000000000 becomes the
          // Int64 -4000000000 instead of overflowing.
          Result = op_Implicit(checked(-(long)ToUInt32(AValue)));
          break;
        case TSimpleType.stI64:
          Result = op_Implicit(checked(-ToInt64(AValue)));
          break;
        case TSimpleType.stU64:
          Result = NegateUInt64(op_Implicit(ToUInt64(AValue)));
          break;
        case TSimpleType.stDec:
          Result = -ToDecimal(AValue);
          break;
        case TSimpleType.stDtm:
        case TSimpleType.stDbl:
        { double Negated = -ToDouble(AValue);
          if (double.IsNaN(Negated) || double.IsInfinity(Negated))
            throw new OverflowException();
          Result = op_Implicit(Negated);
          break;
        }
        case TSimpleType.stStr:
          Result = NegateAsDouble(AValue);
          break;
        case TSimpleType.stObj:
          // An object's own op_UnaryNegation is used first; without one, the value is negated as a
          // double.
          if (!FindClassInvoke(AValue, new string[] { "op_UnaryNegation" }, new object[] { AValue }, out Result))
            Result = NegateAsDouble(AValue);
          break;
      }
      return Result;
    }

    /// <summary>
    /// Unary plus changes nothing except Empty, which becomes a byte 0, and Null under the strict
    /// setting.
    /// </summary>
    [TMethodAttribute(32u)]
    [return: Variant]
    public static System.Object op_UnaryPlus([System.Runtime.InteropServices.InAttribute][Variant]System.Object AValue)
    { object Result = null;
      int OperandType;
      switch (FindSimpleType(AValue, out OperandType))
      { case TSimpleType.stErr:
          VarInvalidOpError("Positive", OperandType);
          Result = Unassigned();
          break;
        case TSimpleType.stEmp:
          Result = op_Implicit((byte)0);
          break;
        case TSimpleType.stNul:
          if (NullStrictOperations)
          { VarInvalidNullOpError("Positive");
            Result = Unassigned();
          } else Result = Null();
          break;
        case TSimpleType.stBoo:
        case TSimpleType.stI32:
        case TSimpleType.stU32:
        case TSimpleType.stI64:
        case TSimpleType.stU64:
        case TSimpleType.stDec:
        case TSimpleType.stDtm:
        case TSimpleType.stDbl:
        case TSimpleType.stStr:
          Result = AValue;
          break;
        case TSimpleType.stObj:
          if (!FindClassInvoke(AValue, new string[] { "op_UnaryPlus" }, new object[] { AValue }, out Result))
            Result = AValue;
          break;
      }
      return Result;
    }

    /// <summary>
    /// FindSimpleType merges both operands into one kind and also reports each operand's type code,
    /// which the string and date branches check.
    /// </summary>
    [TMethodAttribute(32u)]
    [return: Variant]
    public static System.Object op_Addition([System.Runtime.InteropServices.InAttribute][Variant]System.Object ALeft, [System.Runtime.InteropServices.InAttribute][Variant]System.Object ARight)
    { object Result = null;
      int LType, RType;
      switch (FindSimpleType(ALeft, ARight, out LType, out RType))
      { case TSimpleType.stErr:
          VarInvalidOpError("Add", LType, RType);
          Result = Unassigned();
          break;
        case TSimpleType.stEmp:
          Result = Unassigned();
          break;
        case TSimpleType.stNul:
          if (NullStrictOperations)
          { VarInvalidNullOpError("Add");
            Result = Unassigned();
          } else Result = Null();
          break;
        case TSimpleType.stI32:
          Result = AddInt32(ALeft, ARight);
          break;
        case TSimpleType.stU32:
          Result = AddUInt32(ALeft, ARight);
          break;
        case TSimpleType.stI64:
          Result = AddInt64(ALeft, ARight);
          break;
        case TSimpleType.stU64:
          Result = AddUInt64(ALeft, ARight);
          break;
        case TSimpleType.stDec:
          Result = AddDecimal(ALeft, ARight);
          break;
        // Date addition treats the right operand as a number of days, so adding 1.5 moves the date
        // forward 36 hours. If the conversion or AddDays throws, the sum falls back to double
        // addition. While that runs, ExceptObject holds the failure, with RuntimeWrappedException
        // unwrapped to the object that was thrown, and it is cleared afterwards.
        case TSimpleType.stDtm:
          try
          { DateTime LeftDate = ToDateTime(ALeft);
            Result = LeftDate.AddDays(ToDouble(ARight));
          }
          catch (System.Exception E)
          { DelphiSystem.ExceptObject = E is RuntimeWrappedException ? ((RuntimeWrappedException)E).WrappedException : E;
            Result = AddDouble(ALeft, ARight);
            DelphiSystem.ExceptObject = null;
          }
          break;
        case TSimpleType.stBoo:
        case TSimpleType.stDbl:
          Result = AddDouble(ALeft, ARight);
          break;
        case TSimpleType.stStr:
          // Strings are concatenated only when both operand type codes are 8 or 22; any other
          // pairing that merged to the string kind is added as numbers.
          if ((LType == 8 || LType == 22) && (RType == 8 || RType == 22))
            Result = AddString(ALeft, ARight);
          else
            Result = AddDouble(ALeft, ARight);
          break;
        case TSimpleType.stObj:
          // FindBinaryMethodInvoke looks for an op_Addition that takes the two operands; without
          // one, they are added as doubles.
          if (!FindBinaryMethodInvoke(ALeft, ARight, new string[] { "op_Addition" }, out Result))
            Result = AddDouble(ALeft, ARight);
          break;
      }
      return Result;
    }

    /// <summary>
    /// Subtraction follows op_Addition, except that Boolean, double and string operands are always
    /// subtracted as numbers, with no string form.
    /// </summary>
    [TMethodAttribute(32u)]
    [return: Variant]
    public static System.Object op_Subtraction([System.Runtime.InteropServices.InAttribute][Variant]System.Object ALeft, [System.Runtime.InteropServices.InAttribute][Variant]System.Object ARight)
    { object Result = null;
      int LType, RType;
      switch (FindSimpleType(ALeft, ARight, out LType, out RType))
      { case TSimpleType.stErr:
          VarInvalidOpError("Subtract", LType, RType);
          Result = Unassigned();
          break;
        case TSimpleType.stEmp:
          Result = Unassigned();
          break;
        case TSimpleType.stNul:
          if (NullStrictOperations)
          { VarInvalidNullOpError("Subtract");
            Result = Unassigned();
          } else Result = Null();
          break;
        case TSimpleType.stBoo:
        case TSimpleType.stDbl:
        case TSimpleType.stStr:
          Result = SubtractDouble(ALeft, ARight);
          break;
        case TSimpleType.stI32:
          Result = SubtractInt32(ALeft, ARight);
          break;
        case TSimpleType.stU32:
          Result = SubtractUInt32(ALeft, ARight);
          break;
        case TSimpleType.stI64:
          Result = SubtractInt64(ALeft, ARight);
          break;
        case TSimpleType.stU64:
          Result = SubtractUInt64(ALeft, ARight);
          break;
        case TSimpleType.stDec:
          Result = SubtractDecimal(ALeft, ARight);
          break;
        case TSimpleType.stDtm:
          // When the right operand's type code is 23, both sides are read as dates and the result
          // is the distance between them in days, as a double: two moments 36 hours apart give
          // 1.5.
          if (RType == 23)
          { TimeSpan Difference = ToDateTime(ALeft) - ToDateTime(ARight);
            Result = op_Implicit(Difference.TotalDays);
          }
          else
          { try
            { DateTime LeftDate = ToDateTime(ALeft);
              // The day count is negated so that AddDays moves backwards. A NaN or infinite count
              // throws OverflowException inside the try, so it also reaches the catch and falls
              // back to SubtractDouble.
              double Days = -ToDouble(ARight);
              if (double.IsNaN(Days) || double.IsInfinity(Days))
                throw new OverflowException();
              Result = LeftDate.AddDays(Days);
            }
            catch (System.Exception E)
            { DelphiSystem.ExceptObject = E is RuntimeWrappedException ? ((RuntimeWrappedException)E).WrappedException : E;
              Result = SubtractDouble(ALeft, ARight);
              DelphiSystem.ExceptObject = null;
            }
          }
          break;
        case TSimpleType.stObj:
          if (!FindBinaryMethodInvoke(ALeft, ARight, new string[] { "op_Subtraction" }, out Result))
            Result = SubtractDouble(ALeft, ARight);
          break;
      }
      return Result;
    }

    /// <summary>
    /// Multiplication has no date or string form: Boolean, date, double and string operands are all
    /// multiplied as doubles.
    /// </summary>
    [TMethodAttribute(32u)]
    [return: Variant]
    public static System.Object op_Multiply([System.Runtime.InteropServices.InAttribute][Variant]System.Object ALeft, [System.Runtime.InteropServices.InAttribute][Variant]System.Object ARight)
    { object Result = null;
      int LType, RType;
      switch (FindSimpleType(ALeft, ARight, out LType, out RType))
      { case TSimpleType.stErr:
          VarInvalidOpError("Multiply", LType, RType);
          Result = Unassigned();
          break;
        case TSimpleType.stEmp:
          Result = Unassigned();
          break;
        case TSimpleType.stNul:
          if (NullStrictOperations)
          { VarInvalidNullOpError("Multiply");
            Result = Unassigned();
          } else Result = Null();
          break;
        case TSimpleType.stI32:
          Result = MultiplyInt32(ALeft, ARight);
          break;
        case TSimpleType.stU32:
          Result = MultiplyUInt32(ALeft, ARight);
          break;
        case TSimpleType.stI64:
          Result = MultiplyInt64(ALeft, ARight);
          break;
        case TSimpleType.stU64:
          Result = MultiplyUInt64(ALeft, ARight);
          break;
        case TSimpleType.stDec:
          Result = MultiplyDecimal(ALeft, ARight);
          break;
        case TSimpleType.stBoo:
        case TSimpleType.stDtm:
        case TSimpleType.stDbl:
        case TSimpleType.stStr:
          Result = MultiplyDouble(ALeft, ARight);
          break;
        case TSimpleType.stObj:
          if (!FindBinaryMethodInvoke(ALeft, ARight, new string[] { "op_Multiply" }, out Result))
            Result = MultiplyDouble(ALeft, ARight);
          break;
      }
      return Result;
    }

    /// <summary>
    /// Division has the same layout; an Empty merged kind raises a divide-by-zero error, and
    /// Boolean, date and string operands are divided as doubles.
    /// </summary>
    [TMethodAttribute(32u)]
    [return: Variant]
    public static System.Object op_Division([System.Runtime.InteropServices.InAttribute][Variant]System.Object ALeft, [System.Runtime.InteropServices.InAttribute][Variant]System.Object ARight)
    { object Result = null;
      int LType, RType;
      switch (FindSimpleType(ALeft, ARight, out LType, out RType))
      { case TSimpleType.stErr:
          VarInvalidOpError("Divide", LType, RType);
          Result = Unassigned();
          break;
        case TSimpleType.stEmp:
          VarDivideByZeroError();
          Result = Unassigned();
          break;
        case TSimpleType.stNul:
          if (NullStrictOperations)
          { VarInvalidNullOpError("Divide");
            Result = Unassigned();
          } else Result = Null();
          break;
        case TSimpleType.stI32:
          Result = DivideInt32(ALeft, ARight);
          break;
        case TSimpleType.stU32:
          Result = DivideUInt32(ALeft, ARight);
          break;
        case TSimpleType.stI64:
          Result = DivideInt64(ALeft, ARight);
          break;
        case TSimpleType.stU64:
          Result = DivideUInt64(ALeft, ARight);
          break;
        case TSimpleType.stDec:
          Result = DivideDecimal(ALeft, ARight);
          break;
        case TSimpleType.stBoo:
        case TSimpleType.stDtm:
        case TSimpleType.stDbl:
        case TSimpleType.stStr:
          Result = DivideDouble(ALeft, ARight);
          break;
        case TSimpleType.stObj:
          if (!FindBinaryMethodInvoke(ALeft, ARight, new string[] { "op_Division" }, out Result))
            Result = DivideDouble(ALeft, ARight);
          break;
      }
      return Result;
    }

    /// <summary>
    /// Integer division groups Boolean with Int32, unlike op_Division. Object operands without an
    /// op_IntDivide are divided through op_Division, and op_Trunc then drops the fraction of the
    /// quotient.
    /// </summary>
    [SpecialName()]
    [TMethodAttribute(32u)]
    [return: Variant]
    public static System.Object op_IntDivide([System.Runtime.InteropServices.InAttribute][Variant]System.Object ALeft, [System.Runtime.InteropServices.InAttribute][Variant]System.Object ARight)
    { object Result = null;
      int LType, RType;
      switch (FindSimpleType(ALeft, ARight, out LType, out RType))
      { case TSimpleType.stErr:
          VarInvalidOpError("IntDivide", LType, RType);
          Result = Unassigned();
          break;
        case TSimpleType.stEmp:
          VarDivideByZeroError();
          Result = Unassigned();
          break;
        case TSimpleType.stNul:
          if (NullStrictOperations)
          { VarInvalidNullOpError("IntDivide");
            Result = Unassigned();
          } else Result = Null();
          break;
        case TSimpleType.stBoo:
        case TSimpleType.stI32:
          Result = IntDivideInt32(ALeft, ARight);
          break;
        case TSimpleType.stU32:
          Result = IntDivideUInt32(ALeft, ARight);
          break;
        case TSimpleType.stI64:
          Result = IntDivideInt64(ALeft, ARight);
          break;
        case TSimpleType.stU64:
          Result = IntDivideUInt64(ALeft, ARight);
          break;
        case TSimpleType.stDec:
          Result = IntDivideDecimal(ALeft, ARight);
          break;
        case TSimpleType.stDtm:
        case TSimpleType.stDbl:
        case TSimpleType.stStr:
          Result = IntDivideDouble(ALeft, ARight);
          break;
        case TSimpleType.stObj:
          if (!FindBinaryMethodInvoke(ALeft, ARight, new string[] { "op_IntDivide" }, out Result))
            Result = op_Trunc(op_Division(ALeft, ARight));
          break;
      }
      return Result;
    }

    /// <summary>
    /// The remainder uses the same grouping as op_IntDivide, but the object fallback uses
    /// ModulusDecimal rather than a double form.
    /// </summary>
    [TMethodAttribute(32u)]
    [return: Variant]
    public static System.Object op_Modulus([System.Runtime.InteropServices.InAttribute][Variant]System.Object ALeft, [System.Runtime.InteropServices.InAttribute][Variant]System.Object ARight)
    { object Result = null;
      int LType, RType;
      switch (FindSimpleType(ALeft, ARight, out LType, out RType))
      { case TSimpleType.stErr:
          VarInvalidOpError("Modulus", LType, RType);
          Result = Unassigned();
          break;
        case TSimpleType.stEmp:
          VarDivideByZeroError();
          Result = Unassigned();
          break;
        case TSimpleType.stNul:
          if (NullStrictOperations)
          { VarInvalidNullOpError("Modulus");
            Result = Unassigned();
          } else Result = Null();
          break;
        case TSimpleType.stBoo:
        case TSimpleType.stI32:
          Result = ModulusInt32(ALeft, ARight);
          break;
        case TSimpleType.stU32:
          Result = ModulusUInt32(ALeft, ARight);
          break;
        case TSimpleType.stI64:
          Result = ModulusInt64(ALeft, ARight);
          break;
        case TSimpleType.stU64:
          Result = ModulusUInt64(ALeft, ARight);
          break;
        case TSimpleType.stDec:
          Result = ModulusDecimal(ALeft, ARight);
          break;
        case TSimpleType.stDtm:
        case TSimpleType.stDbl:
        case TSimpleType.stStr:
          Result = ModulusDouble(ALeft, ARight);
          break;
        case TSimpleType.stObj:
          if (!FindBinaryMethodInvoke(ALeft, ARight, new string[] { "op_Modulus" }, out Result))
            Result = ModulusDecimal(ALeft, ARight);
          break;
      }
      return Result;
    }

    /// <summary>
    /// Logical not works bitwise on the integer kinds, and Empty gives a byte 255, the complement
    /// of an all-zero byte. Decimal, date, double and string operands go through NotInt64, and the
    /// Int32 and UInt32 helpers also receive the operand's type code.
    /// </summary>
    [TMethodAttribute(32u)]
    [return: Variant]
    public static System.Object op_LogicalNot([System.Runtime.InteropServices.InAttribute][Variant]System.Object AValue)
    { object Result = null;
      int OperandType;
      switch (FindSimpleType(AValue, out OperandType))
      { case TSimpleType.stErr:
          VarInvalidOpError("LogicalNot", OperandType);
          Result = Unassigned();
          break;
        case TSimpleType.stEmp:
          Result = op_Implicit((byte)255);
          break;
        case TSimpleType.stNul:
          if (NullStrictOperations)
          { VarInvalidNullOpError("LogicalNot");
            Result = Unassigned();
          } else Result = Null();
          break;
        case TSimpleType.stBoo:
          Result = NotBoolean(AValue);
          break;
        case TSimpleType.stI32:
          Result = NotInt32(AValue, OperandType);
          break;
        case TSimpleType.stU32:
          Result = NotUInt32(AValue, OperandType);
          break;
        case TSimpleType.stI64:
          Result = NotInt64(AValue);
          break;
        case TSimpleType.stU64:
          Result = NotUInt64(AValue);
          break;
        case TSimpleType.stDec:
        case TSimpleType.stDtm:
        case TSimpleType.stDbl:
        case TSimpleType.stStr:
          Result = NotInt64(AValue);
          break;
        case TSimpleType.stObj:
          // Both the op_OnesComplement and op_LogicalNot names are passed to FindClassInvoke; when
          // it reports no match, the value is complemented as Int64.
          if (!FindClassInvoke(AValue, new string[] { "op_OnesComplement", "op_LogicalNot" }, new object[] { AValue }, out Result))
            Result = NotInt64(AValue);
          break;
      }
      return Result;
    }
  }
}
