/*
 * Holds the parsed result of one request attempt and wraps the server's response code string.
 * MFRequest fills an MFRequestData from the reply JSON and asks MFResponseCode whether the call
 * succeeded (first digit 2) and whether a retry is allowed (first digit not 5).
 */
using UnityEngine;
//MobaFirmFrameWorkの名前空間
namespace Obnedor
{
    public class MFRequestData
    {
        /// <summary>
        /// Nonzero means maintenance; it is set from the maintenance object or forced to 1 for code
        /// 5103.
        /// </summary>
        public int maintenanceMode;
        public string maintenanceMessage;
        public string appVersionResult;
        public string resourceVersionResult;
        public MFResponseCode responseCode;
        public string requestCode;
        public object data;
        /// <summary>
        /// Bit flags combined with |=, so several can be set at once.
        /// </summary>
        public MFRequestErrorType errorType;
        public string errorMessage;
        /// <summary>
        /// Set in ValidateJSON for a fixed list of response codes.
        /// </summary>
        public bool needStopApp;

        /// <summary>AppSystemLockの結果が正しく取得できない場合には、元々の情報のままにしたいため、初期値を通常ありえない数値にしている。</summary>
        public int AppSystemLockResult = 9999;
    }

    /// <summary>
    /// サーバーからのレス打つを受ける
    /// </summary>
    public class MFResponseCode
    {
        /// <summary>
        /// May be null when the response value was missing or not a string; each getter treats a
        /// null or empty code as no code.
        /// </summary>
        private string code;
        public MFResponseCode(string c)
        {
            code = c;
        }

        /// <summary>パケット再送可能か（5XXでなければ可能）</summary>
        public bool canResend //パケット再送可能か（5XXでなければ可能）
        {
            get
            {
                if (!string.IsNullOrEmpty(code))
                {
                    if (code[0] == '5') return false;
                    else return true;
                }

                // A missing code counts as resendable.
                return true;
            }
        }

        /// <summary>
        /// Always false, so it never lifts MFRequest's retry cap.
        /// </summary>
        public bool isWait { get { return false; } }
        /// <summary>成功しているかどうか</summary>
        public bool isSuccess
        {
            get
            {
                if (!string.IsNullOrEmpty(code) && code[0] == '2')
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Returns the first character, for example '4' for 4110, or a space when there is no code.
        /// </summary>
        public char matter
        {
            get
            {
                if (!string.IsNullOrEmpty(code))
                    return code[0];
                else
                    return ' ';
            }
        }

        public string reason
        {
            get
            {
                // Drops the first two characters, so 4110 gives 10; a one-character code throws.
                if (!string.IsNullOrEmpty(code))
                    return code.Substring(2);
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Matches another MFResponseCode, or a plain string, by the code text.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is MFResponseCode)
            {
                return ((MFResponseCode)obj).code == this.code;
            }
            else if (obj is string)
            {
                return (string)obj == this.code;
            }
            return false;
        }


        public override int GetHashCode()
        {
            // A null code hashes to 0, and equal codes hash alike, consistent with Equals.
            return code == null ? 0 : code.GetHashCode();
        }

        public override string ToString()
        {
            return code;
        }

        public static bool operator ==(MFResponseCode rc1, MFResponseCode rc2)
        {
            // The object casts avoid recursing into this operator; two nulls compare equal.
            if ((object)rc1 == null || (object)rc2 == null) return (object)rc1 == (object)rc2;
            return rc1.code == rc2.code;
        }

        public static bool operator !=(MFResponseCode rc1, MFResponseCode rc2)
        {
            if ((object)rc1 == null || (object)rc2 == null) return (object)rc1 != (object)rc2;
            return rc1.code != rc2.code;
        }

        public static bool operator ==(MFResponseCode rc, string str)
        {
            // Lets a code be compared with string literals; a null code object equals only a null
            // string.
            if ((object)rc == null) return str == null;
            return rc.code == str;
        }

        public static bool operator !=(MFResponseCode rc, string str)
        {
            if ((object)rc == null) return str != null;
            return rc.code != str;
        }

        public static explicit operator string(MFResponseCode rc)
        {
            // Reads rc.code directly, so a null rc throws.
            return rc.code;
        }
    }
}
