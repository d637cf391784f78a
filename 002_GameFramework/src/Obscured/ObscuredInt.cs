/*
 * Keeps an int XOR-masked with a random nonzero key stored beside it, so the serialized fields
 * never hold the plain number. Implicit conversions let it stand in for int. Construction,
 * increment and decrement draw a fresh key through Encrypt, and every read goes through Decrypt.
 */
using System;
using Random = UnityEngine.Random;

namespace GameFramework.Obscured {
	/// <summary>
	/// Данный класс предназначен для сохранение значения INT в зашифрованном виде
	/// </summary>
	[Serializable]
	public struct ObscuredInt : IComparable<ObscuredInt>, IComparable<int>, IComparable
    {
		/// <summary>
		/// Ключ дешифровки
		/// </summary>
		[UnityEngine.SerializeField]
		private int _currentCryptoKey;
		[UnityEngine.SerializeField]
		private int _value;
		private int _debug;

        public ObscuredInt(int value) {
		    // A struct constructor must assign every field before it can call an instance method
		    // such as Encrypt.
		    this = default(ObscuredInt);
		    _value = Encrypt(value);
		    _debug = value;
		}

		private int Encrypt(int value){
		    // Encrypt replaces the key as a side effect; for example, value 5 with key 3 stores 6,
		    // and Decrypt returns 6 ^ 3 = 5.
		    _currentCryptoKey = RandomizeCryptoKey();
		    return value ^ _currentCryptoKey;
		}

		private int Decrypt() {
			return _value ^ _currentCryptoKey;
		}

		private int RandomizeCryptoKey() {
			var value = 0;
			do {
				// Zero is rejected because XOR with zero would leave the value unmasked.
				value = Random.Range(Int32.MinValue, Int32.MaxValue);
			} while (value == 0);

			return value;
		}

		public static implicit operator ObscuredInt(int value) {
			return new ObscuredInt(value);
		}

		public static implicit operator int(ObscuredInt value) {
			return value.Decrypt();
		}

		public static ObscuredInt operator ++(ObscuredInt input) {
			var value = input.Decrypt() + 1;

			// The struct arrives as a copy, so the new key and value only take effect once the
			// caller assigns the returned result.
			input._value = input.Encrypt(value);
			input._debug = value;
			return input;
		}

		public static ObscuredInt operator --(ObscuredInt input) {
			var value = input.Decrypt() - 1;

			input._value = input.Encrypt(value);
			input._debug = value;
			return input;
		}

		public int CompareTo(ObscuredInt other) {
			return Decrypt().CompareTo(other.Decrypt());
		}

		public int CompareTo(int other) {
			return Decrypt().CompareTo(other);
		}

		public int CompareTo(object obj) {
			if (obj is ObscuredInt) {
				return CompareTo((ObscuredInt)obj);
			}
			return Decrypt().CompareTo(obj);
		}

		public override string ToString() {
			return Decrypt().ToString();
		}
	}
}
