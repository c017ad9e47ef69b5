using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Elrevia.Delphi;
using Variant = System.Object;

namespace Elrevia.Vcl
{

	[Elrevia.Delphi.TUnitName("Elrevia.Vcl.Variants")]
	[DefaultMember("Items")]
	[CLSCompliant(false)]
	[Elrevia.Delphi.TClassHelper(typeof(Variant))]
	[ComVisible(false)]
	public partial class VariantHelper : Elrevia.Delphi.TClassHelperBase
	{
		internal static int LastCustomVarType;
		internal static Type[] CustomVarTypes;
		internal static TMultiReadExclusiveWriteSynchronizer CustomVarTypeLocker;
		public static bool NullStrictOperations;
		public static TNullCompareRule NullEqualityRule;
		public static TNullCompareRule NullMagnitudeRule;
		public static string NullAsStringValue;
		/// <summary>
		/// When set, ToDBNull and ToInt32 report a cast error instead of quietly converting a
		/// non-DBNull value to DBNull or a null variant to 0.
		/// </summary>
		public static bool NullStrictConvert;
		public static TBooleanToStringRule BooleanToStringRule;
		/// <summary>
		/// Integer that BooleanAsInteger returns for true; false maps to 0 whatever this holds.
		/// </summary>
		public static int BooleanTrueAsOrdinalValue;

		[Elrevia.Delphi.TMethod(38)]
		public static TypeCode FindTypeCode([In] [Variant] Object AValue)
		{
			TypeCode result;
			// Null is mapped to TypeCode.Empty explicitly; a non-null value that does not
			// implement IConvertible yields TypeCode.Object.
			if (AValue == null)
			{
				result = TypeCode.Empty;
			}
			else
			{
				result = Convert.GetTypeCode(AValue);
			}
			return result;
		}

		[Elrevia.Delphi.TMethod(38)]
		public static TSimpleType FindSimpleType([In] [Variant] Object AValue, out int AVarType)
		{
			// The TypeCode is used directly as an index, so codes above 20 are rejected before the
			// lookup.
			int[] LMap = Elrevia.Vcl.Units.Variants.CTypeCodeToVarTypeArray;
			int LCode = (int)FindTypeCode(AValue);
			if (LCode > 20)
			{
				throw new ArgumentOutOfRangeException();
			}
			AVarType = LMap[LCode];
			// A map entry of 12 is refined by runtime type: Currency becomes 6 and TDateTime
			// becomes 7, while other values keep 12.
			if (AVarType == 12)
			{
				if (AValue is Currency)
				{
					AVarType = 6;
				}
				else if (AValue is TDateTime)
				{
					AVarType = 7;
				}
			}
			TSimpleType[] LSimpleTypeMap = Elrevia.Vcl.Units.Variants.CVarTypeToSimpleTypeArray;
			// The second table covers var types 0 to 23.
			if (AVarType > 23)
			{
				throw new ArgumentOutOfRangeException();
			}
			return LSimpleTypeMap[AVarType];
		}

		[Elrevia.Delphi.TMethod(38)]
		public static TSimpleType FindSimpleType([In] [Variant] Object ALeft, [In] [Variant] Object ARight, out int LeftVarType, out int RightVarType)
		{
			// Both out var types are filled, the left operand first, and the two simple types
			// select the coerced type from the matrix.
			return Elrevia.Vcl.Units.Variants.CCoercionMatrix[(int)FindSimpleType(ALeft, out LeftVarType), (int)FindSimpleType(ARight, out RightVarType)];
		}

		[Elrevia.Delphi.TMethod(38)]
		public static Type SafeGetType([In] Object AInstance)
		{
			Type result;
			// Null maps to typeof(Object), so reflection lookups never dereference null; two null
			// operands therefore report equal types.
			if (AInstance == null)
			{
				result = typeof(Object);
			}
			else
			{
				result = AInstance.GetType();
			}
			return result;
		}

		[return: Variant]
		[Elrevia.Delphi.TMethod(38)]
		public static Object ConvertToType([In] [Variant] Object AValue, [In] Type ANewType)
		{
			Object result = null;
			// These names are tried in order on the target type with the value's runtime type as
			// the single parameter type, and the first exact match is used. Convert.ChangeType is
			// used only when none exists, and it throws on failure, which FindUnifiedType relies
			// on.
			string[] LNames = new string[3]{"FromObject", "op_Implicit", "op_Explicit"};
			object[] LArgs = new object[1]{AValue};
			if (!FindTypeInvoke(ANewType, null, LNames, LArgs, out result))
			{
				result = Convert.ChangeType(AValue, ANewType, null);
			}
			return result;
		}

		[Elrevia.Delphi.TMethod(38)]
		public static bool HandleExceptionTranslation(Exception E, [In] int AType)
		{
			bool result = true;
			// Order matters: DivideByZeroException and OverflowException both derive from
			// ArithmeticException, and ArgumentOutOfRangeException derives from ArgumentException.
			// Testing them later would turn them into plain cast errors.
			if (E is DivideByZeroException)
			{
				throw E;
			}
			else if (E is OverflowException || E is ERangeError || E is ArgumentOutOfRangeException || E is EVariantTypeCastOverflowError)
			{
				VarTypeCastOverflowError(AType);
			}
			else if (E is FormatException || E is ArithmeticException || E is InvalidCastException || E is EConvertError || E is ArgumentException || E is EVariantTypeCastError)
			{
				VarTypeCastError(AType);
			}
			else if (E is TargetInvocationException)
			{
				// Reflection wraps exceptions from invoked methods, so the inner exception is
				// translated instead. A null inner exception matches no branch.
				result = HandleExceptionTranslation((E as TargetInvocationException).InnerException, AType);
			}
			// Whenever this method returns, it returns true; exceptions of types not listed are
			// not raised from here.
			return result;
		}

		[Elrevia.Delphi.TMethod(38)]
		public static bool HandleExceptionTranslation(Exception E, [In] int AFirstType, [In] int ASecondType)
		{
			bool result = true;
			if (E is DivideByZeroException)
			{
				throw E;
			}
			else if (E is OverflowException || E is ERangeError || E is ArgumentOutOfRangeException || E is EVariantTypeCastOverflowError)
			{
				VarTypeCastOverflowError(AFirstType, ASecondType);
			}
			else if (E is FormatException || E is ArithmeticException || E is InvalidCastException || E is EConvertError || E is ArgumentException || E is EVariantTypeCastError)
			{
				VarTypeCastError(AFirstType, ASecondType);
			}
			else if (E is TargetInvocationException)
			{
				// Same unwrapping as the single-type overload, with both types passed on.
				result = HandleExceptionTranslation((E as TargetInvocationException).InnerException, AFirstType, ASecondType);
			}
			return result;
		}

		[Elrevia.Delphi.TMethod(38)]
		public static bool FindTypeInvoke([In] Type AType, [In] [Variant] Object AValue, [In] string[] ANames, [In] Object[] AParams, [Variant] out Object AResult)
		{
			AResult = null;
			bool result = false;
			// A null parameter array is treated as zero arguments. Each argument's runtime type
			// comes from SafeGetType, so a null argument matches only an Object-typed parameter.
			int Num = AParams != null ? AParams.Length : 0;
			Object[] Args = new Object[Num];
			Type[] Types = new Type[Num];
			int i;
			for (i = 0; i < Num; i++)
			{
				Args[i] = AParams[i];
				Types[i] = SafeGetType(Args[i]);
			}
			MethodInfo Method = null;
			int J;
			int LNameCount = ANames != null ? ANames.Length : 0;
			for (J = 0; J < LNameCount; J++)
			{
				// Type.GetMethod with a type array needs an exact public signature. The first name
				// that resolves wins, and later names are not tried.
				Method = AType.GetMethod(ANames[J], Types);
				if (Method != null)
				{
					break;
				}
			}
			if (Method != null)
			{
				try
				{
					// AValue is the target instance; it is null when the method is static.
					AResult = Method.Invoke(AValue, Args);
					result = true;
				}
				catch (Exception E)
				{
					// When there are arguments, the failure goes to UnhandledInvokeException along
					// with the first argument, and the instance too if one exists. If that call
					// returns, the result stays false. When there are no arguments, the exception
					// is rethrown unchanged.
					if (Num > 0)
					{
						if (AValue != null)
						{
							UnhandledInvokeException(E, Method.Name, AValue, AParams[0]);
						}
						else
						{
							UnhandledInvokeException(E, Method.Name, AParams[0]);
						}
					}
					else
					{
						throw;
					}
				}
			}
			return result;
		}

		[Elrevia.Delphi.TMethod(38)]
		public static bool FindAndInvoke([In] [Variant] Object AReference, [In] [Variant] Object AValue, [In] string[] ANames, [In] Object[] AParams, [Variant] out Object AResult)
		{
			// The method is looked up on the reference's type but invoked on AValue, so the type
			// source and the target can differ.
			return FindTypeInvoke(SafeGetType(AReference), AValue, ANames, AParams, out AResult);
		}

		[Elrevia.Delphi.TMethod(38)]
		public static bool FindClassInvoke([In] [Variant] Object AReference, [In] string[] ANames, [In] Object[] AParams, [Variant] out Object AResult)
		{
			// Unassigned() is passed as the instance, which suits static methods found on the
			// reference's type.
			return FindAndInvoke(AReference, Unassigned(), ANames, AParams, out AResult);
		}

		[Elrevia.Delphi.TMethod(38)]
		public static bool FindClassInvoke([In] [Variant] Object AReference, [In] string[] ANames, [In] Object[] AParams, out bool AResult)
		{
			bool result;
			Object LResult;
			AResult = false;
			result = FindAndInvoke(AReference, Unassigned(), ANames, AParams, out LResult);
			if (result)
			{
				// LResult is converted to bool only when a method was found and invoked; otherwise
				// AResult stays false.
				AResult = VariantHelper.op_Implicit(LResult);
			}
			return result;
		}

		[Elrevia.Delphi.TMethod(38)]
		public static bool FindObjectInvoke([In] [Variant] Object AValue, [In] string[] ANames, [In] Object[] AParams, [Variant] out Object AResult)
		{
			// The same value supplies both the type to search and the instance to call on.
			return FindAndInvoke(AValue, AValue, ANames, AParams, out AResult);
		}

		[Elrevia.Delphi.TMethod(38)]
		public static bool FindObjectInvoke([In] [Variant] Object AValue, [In] string[] ANames, [In] Object[] AParams, out bool AResult)
		{
			bool result;
			Object LResult;
			AResult = false;
			result = FindAndInvoke(AValue, AValue, ANames, AParams, out LResult);
			if (result)
			{
				AResult = VariantHelper.op_Implicit(LResult);
			}
			return result;
		}

		[Elrevia.Delphi.TMethod(38)]
		public static bool FindUnifiedType([In] [Variant] Object ALeft, [In] [Variant] Object ARight, out Type AUnifiedType, [Variant] out Object ANewLeft, [Variant] out Object ANewRight)
		{
			Object LLeft = ALeft;
			Object LRight = ARight;
			Type LLeftType = SafeGetType(LLeft);
			Type LRightType = SafeGetType(LRight);
			// If the types already match, nothing is converted. Otherwise the right operand is
			// converted to the left type first, so the left type wins when both directions would
			// succeed. For example, with left 3 and right "5", Convert.ChangeType turns the right
			// operand into the int 5 and the unified type is Int32.
			if (LLeftType.Equals(LRightType))
			{
				AUnifiedType = LLeftType;
			}
			else
			{
				try
				{
					LRight = ConvertToType(LRight, LLeftType);
					AUnifiedType = LLeftType;
				}
				catch (Exception)
				{
					try
					{
						LLeft = ConvertToType(LLeft, LRightType);
						AUnifiedType = LRightType;
					}
					catch (Exception)
					{
						// If neither direction converts, both outputs and the type are cleared and
						// false is returned.
						LLeft = null;
						LRight = null;
						AUnifiedType = null;
					}
				}
			}
			ANewLeft = LLeft;
			ANewRight = LRight;
			return AUnifiedType != null;
		}

		[Elrevia.Delphi.TMethod(38)]
		public static bool FindUnifiedCompare([In] [Variant] Object ALeft, [In] [Variant] Object ARight, out TVariantRelationship ARelationship)
		{
			ARelationship = TVariantRelationship.vrNotEqual;
			bool result;
			int Res;
			Type LUnifiedType;
			Object Left;
			Object Right;
			// Comparison needs a successful unification and an IComparable left value. Two nulls
			// unify as Object but fail this test, so false is returned with vrNotEqual.
			if (FindUnifiedType(ALeft, ARight, out LUnifiedType, out Left, out Right) && Left is IComparable)
			{
				try
				{
					// Only the sign is used. Comparing 3 with "5" gives a negative result and so
					// vrLessThan. If CompareTo throws, the result is false and the relationship
					// stays vrNotEqual.
					Res = ((IComparable)Left).CompareTo(Right);
					if (Res < 0)
					{
						ARelationship = TVariantRelationship.vrLessThan;
					}
					else if (Res > 0)
					{
						ARelationship = TVariantRelationship.vrGreaterThan;
					}
					else
					{
						ARelationship = TVariantRelationship.vrEqual;
					}
					result = true;
				}
				catch (Exception)
				{
					result = false;
				}
			}
			else
			{
				result = false;
			}
			return result;
		}

		[Elrevia.Delphi.TMethod(38)]
		public static MethodInfo FindBinaryMethodCast([In] [Variant] Object ALeft, [In] [Variant] Object ARight, bool AUseLeft, [In] string[] ANames, [Variant] out Object AResult)
		{
			int J;
			bool LMatch;
			MethodInfo LMethod;
			int I;
			MethodInfo[] LMethods;
			AResult = null;
			// Only one operand's type is searched. GetMethods returns public methods in no
			// guaranteed order, so with several candidates the one chosen is not fixed.
			if (AUseLeft)
			{
				LMethods = SafeGetType(ALeft).GetMethods();
			}
			else
			{
				LMethods = SafeGetType(ARight).GetMethods();
			}
			ParameterInfo[] LParams;
			int LMethodCount = LMethods != null ? LMethods.Length : 0;
			int LNameCount = ANames != null ? ANames.Length : 0;
			for (I = 0; I < LMethodCount; I++)
			{
				LMethod = LMethods[I];
				for (J = 0; J < LNameCount; J++)
				{
					// Names are matched case-insensitively with CompareText.
					LMatch = Elrevia.Vcl.Units.SysUtils.CompareText(LMethod.Name, ANames[J]) == 0;
					if (LMatch)
					{
						LParams = LMethod.GetParameters();
						// A candidate needs exactly two parameters, and the anchored operand must
						// already fit its own parameter. The other operand is converted with
						// CopyAsSystemType; if that conversion fails, the candidate is skipped
						// silently. The first success returns the method and the converted value.
						if ((LParams != null ? LParams.Length : 0) == 2)
						{
							if (AUseLeft)
							{
								if (LParams[0].ParameterType.IsInstanceOfType(ALeft))
								{
									try
									{
										AResult = CopyAsSystemType(ARight, LParams[1].ParameterType, true);
										return LMethod;
									}
									catch (Exception)
									{
									}
								}
							}
							else
							{
								if (LParams[1].ParameterType.IsInstanceOfType(ARight))
								{
									try
									{
										AResult = CopyAsSystemType(ALeft, LParams[0].ParameterType, true);
										return LMethod;
									}
									catch (Exception)
									{
									}
								}
							}
						}
					}
				}
			}
			return null;
		}

		[Elrevia.Delphi.TMethod(38)]
		public static bool FindBinaryMethodInvoke([In] [Variant] Object ALeft, [In] [Variant] Object ARight, [In] string[] ANames, [Variant] out Object AResult)
		{
			MethodInfo Method = null;
			bool result = false;
			AResult = null;
			// The arguments stay in left, right order whichever operand's type declares the
			// method.
			Object[] Args = new Object[2];
			Args[0] = ALeft;
			Args[1] = ARight;
			Object LInstance = ALeft;
			Type[] Types = new Type[2];
			Types[0] = SafeGetType(Args[0]);
			Types[1] = SafeGetType(Args[1]);
			int J;
			int LNameCount = ANames != null ? ANames.Length : 0;
			// For each name, the left type is searched before the right, using the exact runtime
			// types of both operands. A match on the right type makes ARight the instance, which
			// matters only for instance methods.
			for (J = 0; J < LNameCount; J++)
			{
				Method = SafeGetType(ALeft).GetMethod(ANames[J], Types);
				if (Method != null)
				{
					break;
				}
				Method = SafeGetType(ARight).GetMethod(ANames[J], Types);
				if (Method != null)
				{
					LInstance = ARight;
					break;
				}
			}
			// With no exact signature, a cast-based match anchored on the left operand is tried
			// before one anchored on the right. Only the non-anchored argument is replaced by its
			// converted value.
			if (Method == null)
			{
				Object LConverted;
				Method = FindBinaryMethodCast(ALeft, ARight, true, ANames, out LConverted);
				if (Method != null)
				{
					Args[1] = LConverted;
				}
				else
				{
					Method = FindBinaryMethodCast(ALeft, ARight, false, ANames, out LConverted);
					if (Method != null)
					{
						LInstance = ARight;
						Args[0] = LConverted;
					}
				}
			}
			if (Method != null)
			{
				try
				{
					AResult = Method.Invoke(LInstance, Args);
					result = true;
				}
				catch (Exception E)
				{
					// The original operands are reported, not any converted value. If
					// UnhandledInvokeException returns, the result remains false.
					UnhandledInvokeException(E, Method.Name, ALeft, ARight);
				}
			}
			return result;
		}

		[Elrevia.Delphi.TMethod(38)]
		public static bool FindBinaryMethodInvoke([In] [Variant] Object ALeft, [In] [Variant] Object ARight, [In] string[] ANames, out bool AResult)
		{
			bool result;
			Object LResult;
			AResult = false;
			result = FindBinaryMethodInvoke(ALeft, ARight, ANames, out LResult);
			if (result)
			{
				AResult = VariantHelper.op_Implicit(LResult);
			}
			return result;
		}

		[Elrevia.Delphi.TMethod(38)]
		public static int BooleanAsInteger([In] bool Value)
		{
			int result;
			if (Value)
			{
				result = BooleanTrueAsOrdinalValue;
			}
			else
			{
				result = 0;
			}
			return result;
		}

		[Elrevia.Delphi.TMethod(38)]
		public static DBNull ToDBNull([In] Object AObject)
		{
			DBNull result = DBNull.Value;
			// DBNull.Value is returned for any input. A non-DBNull value is reported as a cast
			// error to var type 1 only when NullStrictConvert is set.
			if (!(AObject is DBNull) && NullStrictConvert)
			{
				VarTypeCastError(VarType(AObject), 1);
			}
			return result;
		}

		[Elrevia.Delphi.TMethod(38)]
		public static short ToInt16([In] Object AObject)
		{
			short result;
			try
			{
				int LValue = ToInt32(AObject);
				// ToInt32 handles its own failures, so this check only adds the 16-bit range. For
				// example, 40000 raises OverflowException, which is reported with target var type
				// 2, and 0 is returned if the handler returns.
				if (LValue < -32768 || LValue > 32767)
				{
					throw new OverflowException();
				}
				result = (short)LValue;
			}
			catch (Exception E)
			{
				UnhandledConversionException(E, VarType(AObject), 2);
				result = 0;
			}
			return result;
		}

		[Elrevia.Delphi.TMethod(38)]
		public static int ToInt32([In] Object AObject)
		{
			int result = 0;
			try
			{
				int LType = VarType(AObject);
				switch (LType)
				{
					// An empty variant converts to 0, and so does a null variant unless
					// NullStrictConvert is set.
					case 0:
					{
						break;
					}
					case 1:
					{
						if (NullStrictConvert)
						{
							VarTypeNullCastError(3);
						}
						break;
					}
					case 2:
					{
						result = (short)AObject;
						break;
					}
					case 3:
					{
						result = (int)AObject;
						break;
					}
					case 4:
					{
						// Math.Round rounds halves to even, so 2.5f becomes 2 and 3.5f becomes 4.
						// The checked cast to long throws OverflowException for NaN or huge
						// values, and the range test then limits the result to int.
						long Val = checked((long)Math.Round((double)(float)AObject));
						if (Val < int.MinValue || Val > int.MaxValue)
						{
							throw new OverflowException();
						}
						result = (int)Val;
						break;
					}
					case 5:
					{
						long Val = checked((long)Math.Round((double)AObject));
						if (Val < int.MinValue || Val > int.MaxValue)
						{
							throw new OverflowException();
						}
						result = (int)Val;
						break;
					}
					case 6:
					{
						// The rounded currency value is checked against the int range before
						// narrowing.
						long Val = Currency.op_Round((Currency)AObject);
						if (Val < int.MinValue || Val > int.MaxValue)
						{
							throw new OverflowException();
						}
						result = (int)Val;
						break;
					}
					case 7:
					{
						long Val = TDateTime.op_Round((TDateTime)AObject);
						if (Val < int.MinValue || Val > int.MaxValue)
						{
							throw new OverflowException();
						}
						result = (int)Val;
						break;
					}
					case 8:
					{
						result = StringToInt32(AObject as string);
						break;
					}
					case 11:
					{
						// BooleanAsInteger makes true depend on BooleanTrueAsOrdinalValue.
						result = BooleanAsInteger((bool)AObject);
						break;
					}
					case 12:
					{
						result = Convert.ToInt32(AObject);
						break;
					}
					case 14:
					{
						// decimal.ToInt32 truncates toward zero, so 2.7m gives 2, while the
						// floating-point cases round 2.7 to 3.
						result = decimal.ToInt32((decimal)AObject);
						break;
					}
					case 16:
					{
						result = (sbyte)AObject;
						break;
					}
					case 17:
					{
						result = (byte)AObject;
						break;
					}
					case 18:
					{
						result = (ushort)AObject;
						break;
					}
					case 19:
					{
						// The unsigned value is reinterpreted, so anything above int.MaxValue
						// turns negative and is rejected. For example, 3000000000u becomes
						// -1294967296.
						int Val = (int)(uint)AObject;
						if (Val < 0)
						{
							throw new OverflowException();
						}
						result = Val;
						break;
					}
					case 20:
					{
						long Val = (long)AObject;
						if (Val < int.MinValue || Val > int.MaxValue)
						{
							throw new OverflowException();
						}
						result = (int)Val;
						break;
					}
					case 21:
					{
						// Convert.ToInt32 throws OverflowException for ulong values above
						// int.MaxValue.
						result = Convert.ToInt32(Convert.ToUInt64(AObject));
						break;
					}
					case 22:
					{
						// The character goes to StringToInt32 as one-character text, not as its
						// code point.
						result = StringToInt32(((char)AObject).ToString());
						break;
					}
					case 23:
					{
						DateTime LDate = (DateTime)AObject;
						// ToOADate gives a day count with the time as a fraction, which is then
						// rounded like a double.
						long Val = checked((long)Math.Round(LDate.ToOADate()));
						if (Val < int.MinValue || Val > int.MaxValue)
						{
							throw new OverflowException();
						}
						result = (int)Val;
						break;
					}
					default:
					{
						result = Convert.ToInt32(AObject);
						break;
					}
				}
			}
			catch (Exception E)
			{
				// Every failure inside the switch is reported with the source var type and target
				// type 3. If the handler returns, the result is still 0, because each case assigns
				// only at its end.
				UnhandledConversionException(E, VarType(AObject), 3);
			}
			return result;
		}

		[Elrevia.Delphi.TMethod(38)]
		public static float ToSingle([In] Object AObject)
		{
			float result;
			try
			{
				// A double beyond the float range becomes infinity when narrowed, so 1e39 is
				// rejected as an overflow, as is NaN, and both are reported with target var type
				// 4.
				float LValue = (float)ToDouble(AObject);
				if (float.IsInfinity(LValue) || float.IsNaN(LValue))
				{
					throw new OverflowException();
				}
				result = LValue;
			}
			catch (Exception E)
			{
				UnhandledConversionException(E, VarType(AObject), 4);
				result = 0.0f;
			}
			return result;
		}
	}

}
