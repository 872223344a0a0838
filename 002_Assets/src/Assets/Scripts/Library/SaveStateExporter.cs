/*
 * Writes three dictionaries (int, float and string) to a .sav file in the save directory and reads
 * them back. Saving serializes each dictionary into its own section and concatenates the sections.
 * It optionally encrypts the result and writes it behind a 12-byte header that holds the header
 * size, the version and an encryption flag. Loading reads and checks that header and keeps it in
 * s_file_header. It then reads the bytes after the header, decrypts them if the header's flag is
 * set, and parses the sections in the same int, float, string order into the caller's
 * dictionaries. The byte array returned by saving can also be parsed directly with
 * load_game_state_from_data.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

using UnityEngine;

public static class SaveStateExporter {

	/// <summary>
	/// Slots of the uint header array; NumIndices is the slot count, so the header holds three
	/// uints.
	/// </summary>
	private enum FileHeaderIndices : byte {
		HeaderSizeIndex = 0,
		SaveFileVersion = 1,
		FileEncryptionIndex = 2,
		NumIndices = 3
	}

	public static bool CompressionEnabled { get; set; }

	/// <summary>
	/// Setting null or empty is ignored, so once a key is set it stays until it is replaced by
	/// another non-empty key.
	/// </summary>
	public static string EncryptionKey {
		get {
			return s_encryption_key;
		}

		set {
			if (string.IsNullOrEmpty(value)) {
				return;
			}

			s_encryption_key = value;
		}
	}

	/// <summary>
	/// Turning encryption on is refused while no key is set; turning it off is always accepted.
	/// </summary>
	public static bool EncryptionEnabled {
		get {
			return s_encryption_enabled;
		}

		set {
			if (value && string.IsNullOrEmpty(EncryptionKey)) {
				return;
			}

			s_encryption_enabled = value;
		}
	}

	/// <summary>
	/// Written into each header and required to match exactly on load; read_file_header rejects a
	/// file with any other version value.
	/// </summary>
	private const byte SAVE_FILE_VERSION = 1;
	private const int FILE_HEADER_SIZE = 3 * sizeof(uint);  // 3 fields x 4 bytes
	private const string SAVE_FILE_EXTENSION = ".sav";

	/// <summary>
	/// Header of the file most recently read by load_bytes_from_file, or null if that read failed.
	/// load_game_state_from_file reads its encryption flag, so the load_bytes_from_file call just
	/// before must have set it.
	/// </summary>
	private static uint[] s_file_header = null;
	private static string s_encryption_key;
	private static bool s_encryption_enabled;

	/// <summary>
	/// Returns the payload bytes as written after the header, already encrypted when encryption is
	/// on, or null for an empty name or any exception. A null dictionary contributes zero bytes,
	/// not even a count, so loading must pass null in the same slots to keep the sections aligned.
	/// </summary>
	public static byte[] save_game_state_to_file(string save_file_name, Dictionary<string, int> int_dictionary, Dictionary<string, float> float_dictionary, Dictionary<string, string> string_dictionary) {
		if (string.IsNullOrEmpty(save_file_name)) {
			return null;
		}

		// serialize all of the data
		byte[] serialized_save_data_ints = serialize_dictionary<int>(int_dictionary);
		byte[] serialized_save_data_floats = serialize_dictionary<float>(float_dictionary);
		byte[] serialized_save_data_strings = serialize_string_dictionary(string_dictionary);

		// Example: empty int and float dictionaries take 4 bytes each (just the count), and
		// {"name":"Bo"} takes 4 + (4+4) + (4+2) = 18, giving 26 bytes.
		uint buffer_size = (uint)(serialized_save_data_ints.Length + serialized_save_data_floats.Length + serialized_save_data_strings.Length);

		try {
			byte[] data;

			data = new byte[buffer_size];

			uint target_offset = 0;

			concatenate_data(serialized_save_data_ints, data, ref target_offset);
			concatenate_data(serialized_save_data_floats, data, ref target_offset);
			concatenate_data(serialized_save_data_strings, data, ref target_offset);

			// Only the concatenated payload is encrypted; the header is written as is, so its flag
			// can be read before decrypting.
			if (EncryptionEnabled) {
				CryptoUtilities.gc_rc4_byte_encrypt(data, EncryptionKey);
			}

			// The header's flag records EncryptionEnabled at this moment, which matches whether
			// the payload was just encrypted.
			byte[] file_header = create_file_header();

			string save_file_path = get_save_file_path(save_file_name);

			// FileMode.Create below overwrites any existing save of the same name and needs the
			// directory to exist.
			create_data_directory_if_needed();

			using (FileStream file = new FileStream(save_file_path, FileMode.Create)) {
				file.Write(file_header, 0, file_header.Length);
				file.Write(data, 0, data.Length);
			}

			// Debug builds on Android also write an identical copy, header included, under
			// /sdcard.
			if (Debug.isDebugBuild) {
				if (Application.platform == RuntimePlatform.Android) {
					using (FileStream file = new FileStream("/sdcard/" + save_file_name + SAVE_FILE_EXTENSION, FileMode.Create)) {
						file.Write(file_header, 0, file_header.Length);
						file.Write(data, 0, data.Length);
					}
				}
			}

			return data;
		}
		catch (Exception) {
			// Any exception, including one from file I/O, turns the whole save into a null result.
			return null;
		}
	}

	/// <summary>
	/// Validates the header first through a separate open and stores it in s_file_header, then
	/// returns only the bytes after it. Returns null for an empty name, a missing file, a bad
	/// header, a file no longer than the header, a short read or any exception.
	/// </summary>
	public static byte[] load_bytes_from_file(string save_file_name) {
		if (string.IsNullOrEmpty(save_file_name)) {
			return null;
		}

		string save_file_path;
		byte[] data = null;

		save_file_path = get_save_file_path(save_file_name);

		if (!File.Exists(save_file_path)) {
			return null;
		}

		// load the save file header first
		s_file_header = read_file_header(save_file_path);

		if (s_file_header == null) {
			return null;
		}

		try {
			using (FileStream file = new FileStream(save_file_path, FileMode.Open, FileAccess.Read)) {
				int save_size = (int)file.Length;

				// A file of exactly 12 bytes holds a header and no payload, as with a save made
				// with all three dictionaries null, and is treated as a failed load.
				if (save_size <= FILE_HEADER_SIZE) {
					return null;
				}

				// we don't care about the rest of the file header- skip to the end
				file.Seek(FILE_HEADER_SIZE, SeekOrigin.Begin);

				save_size -= FILE_HEADER_SIZE;  // subtract the header

				data = new byte[save_size];

				int bytes_read = file.Read(data, 0, save_size);

				if (bytes_read != save_size) {
					return null;
				}
			}
		}
		catch (Exception) {
			return null;
		}

		return data;
	}

	/// <summary>
	/// Returns false when the file cannot be read or decryption fails. Otherwise it returns true,
	/// even if parsing stops early, because parse_data swallows its errors.
	/// </summary>
	public static bool load_game_state_from_file(string save_file_name, Dictionary<string, int> int_dictionary, Dictionary<string, float> float_dictionary, Dictionary<string, string> string_dictionary) {
		byte[] data;

		data = load_bytes_from_file(save_file_name);

		if (data == null) {
			return false;
		}

		// check the save file header to see if the file is encrypted
		bool file_is_encrypted = Convert.ToBoolean(s_file_header[(int)FileHeaderIndices.FileEncryptionIndex]);

		// de-crypt the buffer if the flag is set
		if (file_is_encrypted) {
			// Any nonzero flag slot counts as encrypted, and a failed decryption fails the whole
			// load.
			if (!decrypt_data_in_place(data)) {
				return false;
			}
		}

		// if we've made it here, the data has been read fully and, if necessary, de-crypted...
		parse_data(data, int_dictionary, float_dictionary, string_dictionary);

		return true;
	}

	/// <summary>
	/// Expects a headerless payload such as the array returned by save_game_state_to_file. With no
	/// header to consult, it decrypts whenever EncryptionEnabled is on now, so that setting must
	/// match the one used when the data was produced.
	/// </summary>
	public static bool load_game_state_from_data(byte[] data, Dictionary<string, int> int_dictionary, Dictionary<string, float> float_dictionary, Dictionary<string, string> string_dictionary) {
		if (EncryptionEnabled && !decrypt_data_in_place(data)) {
			return false;
		}

		// if we've made it here, the data has been read fully and, if necessary, de-crypted...
		parse_data(data, int_dictionary, float_dictionary, string_dictionary);

		return true;
	}

	/// <summary>
	/// Removes only the file at the main save path; the debug copy under /sdcard is left in place.
	/// </summary>
	public static void delete_save_files(string save_file_name) {
		if (string.IsNullOrEmpty(save_file_name)) {
			return;
		}

		string file_name_1 = get_save_file_path(save_file_name);

		if (File.Exists(file_name_1)) {
			File.Delete(file_name_1);
		}
	}

	/// <summary>
	/// Both saving and loading build their paths through here, so changing the result moves where
	/// existing saves are looked for.
	/// </summary>
	public static string get_save_file_directory() {
		string external_storage_path = DeviceUtilities.internal_storage_path;

		return (!string.IsNullOrEmpty(external_storage_path) ? external_storage_path : Application.persistentDataPath);
	}

	private static string get_save_file_path(string save_file_name) {
		return (get_save_file_directory() + '/' + save_file_name + SAVE_FILE_EXTENSION);
	}

	/// <summary>
	/// Fails when no key is set; otherwise it returns the result of the decrypt call.
	/// </summary>
	private static bool decrypt_data_in_place(byte[] data) {
		if (string.IsNullOrEmpty(EncryptionKey)) {
			return false;
		}

		if (CryptoUtilities.gc_rc4_byte_decrypt(data, EncryptionKey)) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Sections share one running byte index and are read in the order they were written: ints,
	/// floats, strings. Any exception ends parsing silently and leaves the entries already added in
	/// the dictionaries.
	/// </summary>
	private static void parse_data(byte[] data, Dictionary<string, int> int_dictionary, Dictionary<string, float> float_dictionary, Dictionary<string, string> string_dictionary) {
		try {
			int data_byte_index = 0;

			// parse the int values
			if (int_dictionary != null) {
				deserialize_dictionary<int>(int_dictionary, data, ref data_byte_index);
			}

			// parse the float values
			if (float_dictionary != null) {
				deserialize_dictionary<float>(float_dictionary, data, ref data_byte_index);
			}

			// parse the string values
			if (string_dictionary != null) {
				deserialize_string_dictionary(string_dictionary, data, ref data_byte_index);
			}
		}
		catch (Exception) { }
	}

	/// <summary>
	/// Bytes are copied into uints with Buffer.BlockCopy, so values use the machine's byte order,
	/// just as create_file_header wrote them. A header is rejected if its size slot is not 12 or
	/// its version slot is not SAVE_FILE_VERSION.
	/// </summary>
	private static uint[] read_file_header(string save_file_path) {
		try {
			using (FileStream save_file = new FileStream(save_file_path, FileMode.Open, FileAccess.Read)) {
				byte[] header_data = new byte[FILE_HEADER_SIZE];

				int bytes_read = save_file.Read(header_data, 0, FILE_HEADER_SIZE);

				// check to see that we were able to read in all of the file header
				if (bytes_read != FILE_HEADER_SIZE) {
					return null;
				}

				uint[] header = new uint[(int)FileHeaderIndices.NumIndices];
				Buffer.BlockCopy(header_data, 0, header, 0, FILE_HEADER_SIZE);

				// header size
				uint header_size = header[(int)FileHeaderIndices.HeaderSizeIndex];

				if (header_size != FILE_HEADER_SIZE) {
					return null;
				}

				// file version
				uint file_version = header[(int)FileHeaderIndices.SaveFileVersion];

				if (file_version != SAVE_FILE_VERSION) {
					return null;
				}

				return header;
			}
		}
		catch (Exception) {
			return null;
		}
	}

	/// <summary>
	/// Example with encryption on: slots 12, 1, 1 are copied into 12 bytes.
	/// </summary>
	private static byte[] create_file_header() {
		uint[] header = new uint[(int)FileHeaderIndices.NumIndices];

		header[(int)FileHeaderIndices.HeaderSizeIndex] = FILE_HEADER_SIZE;
		header[(int)FileHeaderIndices.SaveFileVersion] = SAVE_FILE_VERSION;
		header[(int)FileHeaderIndices.FileEncryptionIndex] = Convert.ToUInt32(EncryptionEnabled);

		byte[] file_header = new byte[FILE_HEADER_SIZE];
		Buffer.BlockCopy(header, 0, file_header, 0, FILE_HEADER_SIZE);

		return file_header;
	}

	private static void create_data_directory_if_needed() {
		string save_file_directory = get_save_file_directory();

		if (!Directory.Exists(save_file_directory)) {
			Directory.CreateDirectory(save_file_directory);
		}
	}

	/// <summary>
	/// Layout: a count, then all values at a fixed width, then each key as a 4-byte length followed
	/// by its ASCII bytes. Example: {"hp":5,"lvl":2} with int values gives 4 + 2*4 + (4+2) + (4+3)
	/// = 25 bytes. A null dictionary yields an empty array with no count.
	/// </summary>
	private static byte[] serialize_dictionary<T>(Dictionary<string, T> dictionary) {
		if (dictionary == null) {
			return new byte[0];
		}

		byte[] serialized_data = null;

		int num_elements = dictionary.Count;

		List<string> keys_list = new List<string>(num_elements);
		List<T> values_list = new List<T>(num_elements);

		// size_of(int) for each key's size
		int serialized_data_size = num_elements * sizeof(int);

		// Key length in chars is used as its byte count because ASCII encoding writes one byte per
		// char.
		foreach (KeyValuePair<string, T> entry in dictionary) {
			values_list.Add(entry.Value);
			keys_list.Add(entry.Key);
			serialized_data_size += entry.Key.Length;  // for the serialized keys
		}

		// Only int, uint and float get a nonzero width from get_size_of_type.
		int value_element_size = get_size_of_type<T>();

		// NOTE - we always assume the following format:
		// <num_elements><val_1>...<val_n><key_1>...<key_n>

		// the total size of the serialized data array is (size_of(int) for # of elements) + (size_of(elements) * # of elements) + the size of all of the keys
		serialized_data_size = sizeof(int) + (num_elements * value_element_size) + serialized_data_size;

		serialized_data = new byte[serialized_data_size];

		byte[] num_elements_serialized = BitConverter.GetBytes(num_elements);
		Buffer.BlockCopy(num_elements_serialized, 0, serialized_data, 0, sizeof(int));

		int write_offset = sizeof(int);

		// copy over the values in the dictionary
		for (int i = 0; i < values_list.Count; ++i) {

			// Buffer.BlockCopy needs an array of primitives, so each value goes through a
			// one-element array.
			T[] temp_array = new T[1];

			temp_array[0] = values_list[i];

			Buffer.BlockCopy(temp_array, 0, serialized_data, write_offset, value_element_size);

			write_offset += value_element_size;
		}

		// copy over the keys for the dictionary values
		for (int i = 0; i < num_elements; ++i) {

			// the size of this key in bytes
			int key_size = keys_list[i].Length;
			byte[] key_size_serialized = BitConverter.GetBytes(key_size);

			Buffer.BlockCopy(key_size_serialized, 0, serialized_data, write_offset, sizeof(int));

			write_offset += sizeof(int);

			// the key itself
			byte[] key_serialized = Encoding.ASCII.GetBytes(keys_list[i]);
			Buffer.BlockCopy(key_serialized, 0, serialized_data, write_offset, key_size);

			write_offset += key_serialized.Length;
		}

		return serialized_data;
	}

	/// <summary>
	/// Reads the count, the values and the keys starting at save_data_byte_index, and leaves the
	/// index just past this section so the next section starts there. Entries are merged into the
	/// given dictionary: existing keys are overwritten and other existing entries are kept.
	/// </summary>
	private static void deserialize_dictionary<T>(Dictionary<string, T> dictionary, byte[] raw_save_data, ref int save_data_byte_index) {
		int dictionary_elements = BitConverter.ToInt32(raw_save_data, save_data_byte_index);

		save_data_byte_index += sizeof(int);

		// NOTE - we always assume the following format:
		// <num_elements><val_1>...<val_n><key_1>...<key_n>

		// de-serialize the dictionary's values

		T[] values = new T[dictionary_elements];

		// Byte count of all values together; for example, 2 ints give 8.
		int element_size = dictionary_elements * get_size_of_type<T>();

		Buffer.BlockCopy(raw_save_data, save_data_byte_index, values, 0, element_size);
		save_data_byte_index += element_size;

		// de-serialize the dictionary's keys

		string[] keys = new string[dictionary_elements];

		for (int i = 0; i < dictionary_elements; ++i) {

			// the key's length
			int key_size = BitConverter.ToInt32(raw_save_data, save_data_byte_index);
			save_data_byte_index += sizeof(int);

			// the key itself
			byte[] key_serialized = new byte[key_size];

			Buffer.BlockCopy(raw_save_data, save_data_byte_index, key_serialized, 0, key_size);
			save_data_byte_index += key_size;

			keys[i] = Encoding.ASCII.GetString(key_serialized);
		}

		for (int i = 0; i < dictionary_elements; ++i) {
			string key = keys[i];

			if (dictionary.ContainsKey(key)) {
				dictionary[key] = values[i];
			}
			else {
				dictionary.Add(key, values[i]);
			}
		}
	}

	/// <summary>
	/// Works like serialize_dictionary, except that values also vary in length, so each value
	/// carries its own 4-byte length prefix. keys_size and values_size each start at 4 bytes per
	/// entry to cover those prefixes.
	/// </summary>
	private static byte[] serialize_string_dictionary(Dictionary<string, string> dictionary) {
		if (dictionary == null) {
			return new byte[0];
		}

		byte[] serialized_data = null;

		int num_elements = dictionary.Count;

		List<string> keys_list = new List<string>(num_elements);
		List<string> values_list = new List<string>(num_elements);


		uint keys_size = (uint)num_elements * sizeof(int);
		uint values_size = (uint)num_elements * sizeof(int);

		foreach (KeyValuePair<string, string> entry in dictionary) {
			keys_list.Add(entry.Key);
			values_list.Add(entry.Value);

			keys_size += (uint)entry.Key.Length;
			values_size += (uint)entry.Value.Length;
		}

		// NOTE - we always assume the following format:
		// <num_elements><val_1_size><val_1>...<val_n_size><val_n><key_1_size><key_1>...<key_n_size><key_n>

		uint serialized_data_size = sizeof(int) + keys_size + values_size;

		serialized_data = new byte[serialized_data_size];

		// write the number of elements
		byte[] num_elements_serialized = BitConverter.GetBytes(num_elements);
		Buffer.BlockCopy(num_elements_serialized, 0, serialized_data, 0, sizeof(int));

		int write_offset = sizeof(int);

		// copy over the values in the dictionary
		for (int i = 0; i < values_list.Count; ++i) {

			// the size of this value in bytes
			uint value_size = (uint)values_list[i].Length;
			byte[] value_size_serialized = BitConverter.GetBytes(value_size);

			Buffer.BlockCopy(value_size_serialized, 0, serialized_data, write_offset, sizeof(int));

			write_offset += sizeof(int);

			// the value itself
			byte[] value_serialized = Encoding.ASCII.GetBytes(values_list[i]);
			Buffer.BlockCopy(value_serialized, 0, serialized_data, write_offset, (int)value_size);

			write_offset += value_serialized.Length;
		}

		// copy over the keys for the dictionary values
		for (int i = 0; i < num_elements; ++i) {

			// the size of this key in bytes
			int key_size = keys_list[i].Length;
			byte[] key_size_serialized = BitConverter.GetBytes(key_size);

			Buffer.BlockCopy(key_size_serialized, 0, serialized_data, write_offset, sizeof(int));

			write_offset += sizeof(int);

			// the key itself
			byte[] key_serialized = Encoding.ASCII.GetBytes(keys_list[i]);
			Buffer.BlockCopy(key_serialized, 0, serialized_data, write_offset, key_size);

			write_offset += key_serialized.Length;
		}

		return serialized_data;
	}

	/// <summary>
	/// Mirrors serialize_string_dictionary: it reads all values, each as a length then bytes, then
	/// all keys the same way, and merges them into the dictionary as deserialize_dictionary does.
	/// </summary>
	private static void deserialize_string_dictionary(Dictionary<string, string> dictionary, byte[] raw_save_data, ref int save_data_byte_index) {
		int dictionary_elements = BitConverter.ToInt32(raw_save_data, save_data_byte_index);

		save_data_byte_index += sizeof(int);

		// NOTE - we always assume the following format:
		// <num_elements><val_1_size><val_1>...<val_n_size><val_n><key_1_size><key_1>...<key_n_size><key_n>

		// deserialize the dictionary's values

		string[] values = new string[dictionary_elements];

		for (int i = 0; i < dictionary_elements; ++i) {

			// the value's length
			int value_size = BitConverter.ToInt32(raw_save_data, save_data_byte_index);
			save_data_byte_index += sizeof(int);

			// the value itself
			byte[] value_serialized = new byte[value_size];

			Buffer.BlockCopy(raw_save_data, save_data_byte_index, value_serialized, 0, value_size);
			save_data_byte_index += value_size;

			string value = Encoding.ASCII.GetString(value_serialized);

			values[i] = value;
		}

		// de-serialize the dictionary's keys

		string[] keys = new string[dictionary_elements];

		for (int i = 0; i < dictionary_elements; ++i) {

			// the key's length
			int key_size = BitConverter.ToInt32(raw_save_data, save_data_byte_index);
			save_data_byte_index += sizeof(int);

			// the key itself
			byte[] key_serialized = new byte[key_size];

			Buffer.BlockCopy(raw_save_data, save_data_byte_index, key_serialized, 0, key_size);
			save_data_byte_index += key_size;

			string key_string = Encoding.ASCII.GetString(key_serialized);

			keys[i] = key_string;
		}

		for (int i = 0; i < dictionary_elements; ++i) {
			string key = keys[i];

			if (dictionary.ContainsKey(key)) {
				dictionary[key] = values[i];
			}
			else {
				dictionary.Add(key, values[i]);
			}
		}
	}

	/// <summary>
	/// Any type other than int, uint and float gets width 0, so its values write and read no bytes.
	/// </summary>
	private static int get_size_of_type<T>() {
		Type type = typeof(T);

		if (type == typeof(int)) {
			return sizeof(int);
		}
		if (type == typeof(uint)) {
			return sizeof(uint);
		}
		if (type == typeof(float)) {
			return sizeof(float);
		}

		return 0;
	}

	/// <summary>
	/// Appends the source at target_offset and advances the offset, so successive calls lay
	/// sections back to back. The target must have room, which save_game_state_to_file ensures by
	/// sizing it to the sum of the sections.
	/// </summary>
	private static void concatenate_data(byte[] source_buffer, byte[] target_buffer, ref uint target_offset) {
		Buffer.BlockCopy(source_buffer, 0, target_buffer, (int)target_offset, source_buffer.Length);

		target_offset += (uint)source_buffer.Length;
	}
}
