using System.Text;
using Xunit;

public class SaveStateTests
{
    [Fact]
    public void Rc4_round_trip_restores_the_saved_bytes()
    {
        byte[] data = Encoding.ASCII.GetBytes("Plaintext");
        CryptoUtilities.gc_rc4_byte_encrypt(data, "Key");
        Assert.Equal(new byte[] { 0xBB, 0xF3, 0x16, 0xE8, 0xD9, 0x40, 0xAF, 0x0A, 0xD3 }, data);
        Assert.True(CryptoUtilities.gc_rc4_byte_decrypt(data, "Key"));
        Assert.Equal("Plaintext", Encoding.ASCII.GetString(data));
    }
}
