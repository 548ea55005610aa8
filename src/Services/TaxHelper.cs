/*
 * Builds a tax id from a memory id, a serial and a creation date, ending in a Verhoeff check digit
 * that is computed over a decimal spelling of the same three parts.
 */
using System.Text;

namespace SyreRel.API.Services
{
    public class TaxHelper(VerhoffProviderService verhoffProviderService)
    {
        public (string TaxID, string TaxPayerSerial) GenerateTaxId(string memoryId, long serial, DateTime createDate)
        {
            const long secondsInDay = 86400;

            var timestamp = new DateTimeOffset(createDate).ToUnixTimeSeconds();

            // This is whole days since the Unix epoch, with an unspecified or local DateTime
            // shifted by the local offset first, and for example day 19000 gives hex 04a38 and
            // decimal 019000, while serial 255 gives 00000000ff and 000000000255.
            var timestampInDay = (int)(timestamp / secondsInDay);

            var timestampHex = Convert.ToString(timestampInDay, 16);
            var taxPayerSerialHex = Convert.ToString(serial, 16);

            const int paddingSize = 10;
            var taxPayerSerialHexPadding = taxPayerSerialHex.PadLeft(paddingSize, '0');

            var id = memoryId + timestampHex.PadLeft(5, '0') + taxPayerSerialHexPadding;

            var inlineHexId = ToDecimal(memoryId) +
                              timestampInDay.ToString().PadLeft(6, '0') +
                              serial.ToString().PadLeft(12, '0');


            var taxId = id + verhoffProviderService.GenerateVerhoeff(inlineHexId);

            // Only the tax id is upper-cased, so the returned serial keeps lowercase hex.
            return (taxId.ToUpperInvariant(), taxPayerSerialHexPadding);
        }

        private static string ToDecimal(string memoryId)
        {
            var sb = new StringBuilder();
            foreach (var c in memoryId)
            {
                // Digits are kept and any other character becomes its numeric code, so 'A' adds
                // 65.
                if (char.IsDigit(c))
                    sb.Append(c);
                else
                    sb.Append((int)c);
            }
            return sb.ToString();
        }
    }
}
