/*
 * Tests the shared utility layer: encryption, hashing and certificate checks, saved connection
 * files, XML schema checks and serialization, time span formatting and rounding, enum
 * descriptions, parsing helpers, registry access, an update check, and background work handed back
 * through a synchronization context. Small helpers keep side effects inside one test: CultureScope
 * swaps the thread culture for a block, TempDir makes a folder with a unique name, and the
 * connection tests point the configuration folder at such a folder and restore it afterwards.
 * Tests whose expectations depend on number or date formats set a fixed culture first.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using EvroLor.Common;
using EvroLor.Common.Core;
using EvroLor.Common.CrossApplicationSettings;
using Evrolor.Common;
using Evrolor.Common.Services;
using Microsoft.Win32;
using Xunit;

namespace EvroLor.Tests
{
    /// <summary>Sets the thread's culture for one test and restores it.</summary>
    sealed class CultureScope : IDisposable
    {
        /// <summary>
        /// Captured by the field initializer, which runs before the constructor body replaces the
        /// culture, so Dispose can put the original back.
        /// </summary>
        readonly CultureInfo old = CultureInfo.CurrentCulture;
        /// <summary>
        /// Only CurrentCulture is switched; CurrentUICulture is left as it was.
        /// </summary>
        public CultureScope(string name) { Thread.CurrentThread.CurrentCulture = new CultureInfo(name); }
        public void Dispose() { Thread.CurrentThread.CurrentCulture = old; }
    }

    static class TempDir
    {
        public static string Create()
        {
            // A new GUID in the name stops separate calls from sharing a folder; the caller has to
            // delete the folder.
            var d = Path.Combine(Path.GetTempPath(), "evrolor-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(d);
            return d;
        }
    }

    public class CryptorTests
    {
        [Fact]
        public void EncryptThenDecryptGivesTheTextBack()
        {
            // A second Cryptor instance decrypts the first one's output, so the key does not
            // depend on the instance, and the umlauts show that non-ASCII text survives the round
            // trip.
            var c = new Cryptor();
            var secret = c.Encrypt("Host=db;Password=geheim ÄÖÜ");
            Assert.DoesNotContain("geheim", secret);
            Assert.Equal("Host=db;Password=geheim ÄÖÜ", new Cryptor().Decrypt(secret));
        }

        /// <summary>
        /// Text that cannot be decrypted comes back unchanged instead of causing an exception,
        /// whether it is not base64, is base64 of something else, or is empty.
        /// </summary>
        [Theory]
        [InlineData("plain text, not base64")]
        [InlineData("QUJDREVGR0g=")] // base64, but not this key's cipher text
        [InlineData("")]
        public void DecryptOfForeignTextReturnsItUnchanged(string text)
        {
            Assert.Equal(text, new Cryptor().Decrypt(text));
        }

        [Fact]
        public void HashSHA512IsLowerCaseHex()
        {
            // The digest comes back as 128 lower-case hexadecimal characters, two for each of the
            // 64 bytes of SHA-512, with no separators.
            Assert.Equal("ddaf35a193617abacc417349ae20413112e6fa4e89a97ea20a9eeee64b55d39a2192992a274fc1a836ba3c23a3feebbd454d4423643ce80e2a9ac94fa54ca49f",
                Cryptor.HashSHA512("abc"));
        }

        // Self-signed for CN=db.example (openssl req -x509 -newkey rsa:1024 -days 36500).
        const string SelfSigned = "MIICCDCCAXGgAwIBAgIUCNu2lFEnJDwMH9rvm8GSU8HSFGcwDQYJKoZIhvcNAQELBQAwFTETMBEGA1UEAwwKZGIuZXhhbXBsZTAgFw0yNjEyMTMxNDA5MDJaGA8yMTI2MTExOTE0MDkwMlowFTETMBEGA1UEAwwKZGIuZXhhbXBsZTCBnzANBgkqhkiG9w0BAQEFAAOBjQAwgYkCgYEAwJUfrlGrjMz5PTSNa/n2gl4XPz51lIiO6VimcklfBfsWRKSoktmJRbIQ+cQji+6ZyLlVwLJ1F0OrFqeMVaXZDS88RY/JR5mqtP/LvJNog3kp66fJgUGkGb79nN0AjPzJNvYb2NiVMPsU0YSN2DKf5FoRm+wsZpmskykyGE3JUKMCAwEAAaNTMFEwHQYDVR0OBBYEFPeQHN3r83IuCMrgpKIlRUqzSuAbMB8GA1UdIwQYMBaAFPeQHN3r83IuCMrgpKIlRUqzSuAbMA8GA1UdEwEB/wQFMAMBAf8wDQYJKoZIhvcNAQELBQADgYEALvVBJIIhP+Z05DpuH7ReIP5pebWaCVGLRqPca6FXPDkXm+3VZQ8vc3+YfOuPvuqA8BN7V1CW7MUOkm7zgLN+k4Z/kOYF9BmdicH6M07+dwqcuBfvIv3+oE36YmnKR/q3Iyh2DkrYCLbhH3wWiHNSDCEcWkvUcaLhOyM5GOvw2Hs=";

        [Fact]
        public void CertificateCheckRefusesSelfSignedAndMismatchedCertificates()
        {
            // With revocation checks turned off the chain still fails to build for a self-signed
            // certificate, so the callback is given a chain that really failed.
            var cert = new X509Certificate2(Convert.FromBase64String(SelfSigned));
            var chain = new X509Chain();
            chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            Assert.False(chain.Build(cert));
            // The callback refuses whenever the policy errors include a chain error, whether or
            // not a chain object is passed and whether or not a name mismatch is added.
            Assert.False(Cryptor.CertificateValidationCallBack(null, cert, chain, SslPolicyErrors.RemoteCertificateChainErrors));
            Assert.False(Cryptor.CertificateValidationCallBack(null, cert, null, SslPolicyErrors.RemoteCertificateChainErrors | SslPolicyErrors.RemoteCertificateNameMismatch));
            // With no policy errors the callback accepts, even though this chain failed to build,
            // so a failed chain object alone does not make it refuse.
            Assert.True(Cryptor.CertificateValidationCallBack(null, cert, chain, SslPolicyErrors.None));
        }
    }

    public class SavedConnectionsTests : IDisposable
    {
        /// <summary>
        /// Saved before the constructor overwrites it, so Dispose can restore the real value;
        /// setting null there removes the variable again if it was unset. xUnit creates a new
        /// instance for each test, so every test gets its own folder.
        /// </summary>
        readonly string oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        readonly string dir = TempDir.Create();

        // Mono's ApplicationData folder follows XDG_CONFIG_HOME.
        public SavedConnectionsTests() { Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir); }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfig);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void SavedConnectionComesBackFromConnectionsAndFile()
        {
            // The connection folder must resolve inside the redirected folder and must not exist
            // yet, which shows the redirection took effect before anything was written.
            Assert.StartsWith(dir, SavedConnections.ConnectionStringLocation.FullName);
            Assert.False(SavedConnections.ConnectionStringLocation.Exists);

            // Saving twice under one name replaces the first entry instead of adding another, so
            // exactly one connection remains, holding the later string.
            SavedConnections.SaveConnectionInDefaultLocation(new DBConnection { Name = "Zentrale", ConnectionString = "Host=alt" });
            SavedConnections.SaveConnectionInDefaultLocation(new DBConnection { Name = "Zentrale", ConnectionString = "Host=db;Password=pw" });

            var c = Assert.Single(SavedConnections.Connections);
            Assert.Equal("Zentrale", c.Name);
            Assert.Equal("Host=db;Password=pw", c.ConnectionString);
            // Each connection is stored in a file named after it with the .xml extension; the
            // password text must not appear in the file, yet reading the file gives back the full
            // string.
            var file = new FileInfo(Path.Combine(SavedConnections.ConnectionStringLocation.FullName, "Zentrale.xml"));
            Assert.DoesNotContain("Password", File.ReadAllText(file.FullName));
            Assert.Equal("Host=db;Password=pw", SavedConnections.GetConnStringFromFile(file));
        }

        [Fact]
        public void UnreadableFilesGiveNullConnectionStrings()
        {
            var loc = SavedConnections.ConnectionStringLocation;
            loc.Create();
            // Covers the failure cases: a truncated XML file, an XML file without a connection
            // element, and a file with another extension. The text file is not listed at all,
            // while each XML file still appears under its file name with a null connection string.
            File.WriteAllText(Path.Combine(loc.FullName, "kaputt.xml"), "<Database><Connection");
            File.WriteAllText(Path.Combine(loc.FullName, "leer.xml"), "<Database />");
            File.WriteAllText(Path.Combine(loc.FullName, "anders.txt"), "ignored");

            // Sorted by name, because the order of the listing is not what this test checks.
            var all = SavedConnections.Connections.OrderBy(c => c.Name).ToList();
            Assert.Equal(new[] { "kaputt", "leer" }, all.Select(c => c.Name));
            Assert.All(all, c => Assert.Null(c.ConnectionString));
        }
    }

    public class XmlAndSerializationTests
    {
        /// <summary>
        /// A minimal schema with one integer element, so a non-numeric value is a type error and a
        /// missing end tag is a well-formedness error.
        /// </summary>
        const string Xsd = @"<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'>
  <xs:element name='Urlaub'><xs:complexType><xs:sequence>
    <xs:element name='Tage' type='xs:int'/>
  </xs:sequence></xs:complexType></xs:element></xs:schema>";

        static string Write(string dir, string name, string text)
        {
            var p = Path.Combine(dir, name);
            File.WriteAllText(p, text);
            return p;
        }

        [Fact]
        public void CheckValidatesXmlAgainstXsd()
        {
            var dir = TempDir.Create();
            var xsd = Write(dir, "u.xsd", Xsd);
            string msg = null;
            // On success Check returns true and leaves the message null; on failure it returns
            // false and sets the message.
            Assert.True(XmlUtil.Check(Write(dir, "ok.xml", "<Urlaub><Tage>5</Tage></Urlaub>"), xsd, ref msg));
            Assert.Null(msg);

            Assert.False(XmlUtil.Check(Write(dir, "bad.xml", "<Urlaub><Tage>fünf</Tage></Urlaub>"), xsd, ref msg));
            Assert.NotNull(msg);

            // Only a DateTime error may be ignored; any other schema error still counts.
            msg = null;
            // Reuses bad.xml from the step above; msg was reset first, so a message left over from
            // that step cannot satisfy the NotNull check.
            Assert.False(XmlUtil.Check(Path.Combine(dir, "bad.xml"), xsd, ref msg, true));
            Assert.NotNull(msg);

            msg = null;
            Assert.False(XmlUtil.Check(Write(dir, "broken.xml", "<Urlaub><Tage>5</Urlaub>"), xsd, ref msg));
            Assert.NotNull(msg);

            // A missing XML file is not reported through the message; it escapes as an
            // IOException-derived exception, so callers have to catch it themselves.
            Assert.ThrowsAny<IOException>(() => XmlUtil.Check(Path.Combine(dir, "missing.xml"), xsd, ref msg));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void XMLEncodeEscapesTheFiveXmlCharacters()
        {
            // Text that is already escaped is escaped again: the ampersand of the existing entity
            // becomes an entity of its own, so applying the call twice to the same text changes it
            // twice.
            Assert.Equal("&lt;a href=&quot;x&quot;&gt;Tom &amp; &apos;Jerry&apos; &amp;lt;&lt;/a&gt;",
                XmlUtil.XMLEncode("<a href=\"x\">Tom & 'Jerry' &lt;</a>"));
        }

        [Fact]
        public void StreamHelpersWriteTheTextWithoutByteOrderMark()
        {
            // The UTF-8 stream holds exactly the encoded bytes; a three-byte preamble in front
            // would make the comparison fail.
            var utf8 = (MemoryStream)XmlUtil.GenerateUTF8StreamFromString("Grüße");
            Assert.Equal(Encoding.UTF8.GetBytes("Grüße"), utf8.ToArray());
            var utf16 = (MemoryStream)XmlUtil.GenerateUnicodeStreamFromString("Grüße");
            // The expected array has ten bytes for the five characters, two per character, so no
            // two-byte mark stands in front of them.
            Assert.Equal(new byte[] { 0x47, 0, 0x72, 0, 0xFC, 0, 0xDF, 0, 0x65, 0 }, utf16.ToArray());
            // A null string gives an empty stream, not an exception.
            Assert.Equal(0, XmlUtil.GenerateUTF8StreamFromString(null).Length);
            Assert.Equal(0, XmlUtil.GenerateUnicodeStreamFromString(null).Length);
        }

        /// <summary>
        /// A local data contract with a string and a decimal, so one round trip checks both the
        /// escaping of markup and the exactness of the decimal.
        /// </summary>
        [DataContract]
        public class Antrag
        {
            [DataMember] public string Name { get; set; }
            [DataMember] public decimal Tage { get; set; }
        }

        [Fact]
        public void DataContractSurvivesXmlRoundTrip()
        {
            // The serializer has to escape the angle brackets in the name and restore them when
            // reading, and 2.5 has to come back as exactly the same decimal.
            var xml = SerializationUtil.SerializeAsXML(new Antrag { Name = "Müller <GmbH>", Tage = 2.5m });
            var back = SerializationUtil.DeserializeFromXML<Antrag>(xml);
            Assert.Equal("Müller <GmbH>", back.Name);
            Assert.Equal(2.5m, back.Tage);

            // Both login credential types keep their name or ID and their password through the
            // same XML round trip.
            var manuell = SerializationUtil.DeserializeFromXML<ManuellLoginAkkreditiv>(SerializationUtil.SerializeAsXML(new ManuellLoginAkkreditiv { Name = "anna", Passwort = "pw" }));
            Assert.Equal(("anna", "pw"), (manuell.Name, manuell.Passwort));
            var direkt = SerializationUtil.DeserializeFromXML<DirektLoginAkkreditiv>(SerializationUtil.SerializeAsXML(new DirektLoginAkkreditiv { ID = 7, Passwort = "pw" }));
            Assert.Equal((7UL, "pw"), (direkt.ID, direkt.Passwort));
        }

        [Fact]
        public void SerializeForUrlIsInvariantAndUrlEncoded()
        {
            // German culture would write a decimal comma, so the expected point shows invariant
            // formatting. URL encoding turns the space in the date into a plus and the colon into
            // %3a.
            using (new CultureScope("de-DE"))
            {
                Assert.Equal("1.50", SerializationUtil.SerializeForUrl(1.5, "0.00"));
                Assert.Equal("2020-01-02+03%3a04", SerializationUtil.SerializeForUrl(new DateTime(2020, 1, 2, 3, 4, 0), "yyyy-MM-dd HH:mm"));
            }
        }
    }

    public class TimeSpanUtilTests
    {
        [Fact]
        public void TimespanFormattedShowsTotalHoursMinutesSeconds()
        {
            using (new CultureScope("en-US"))
            {
                // Hours are counted as total hours, not as the hour part of the span: one day and
                // two hours prints as 26.
                Assert.Equal("26:03:04", TimeSpanUtil.getTimespanFormatted(new TimeSpan(1, 2, 3, 4)));
                Assert.Equal("123:30:00", TimeSpanUtil.getTimespanFormatted(TimeSpan.FromHours(123.5)));
                // A negative span shows one leading minus, and its hours are still padded to two
                // digits.
                Assert.Equal("-01:30:00", TimeSpanUtil.getTimespanFormatted(TimeSpan.FromMinutes(-90)));
            }
        }

        [Fact]
        public void TimespanFormattedIndustrieGivesDecimalHoursInCulture()
        {
            using (new CultureScope("de-DE"))
            {
                // With the second argument true, the result is decimal hours with two places in
                // the culture's format: 1234 h 20 min is 1234.333… hours, written 1.234,33 with
                // German separators.
                Assert.Equal("1,50", TimeSpanUtil.getTimespanFormatted(TimeSpan.FromMinutes(90), true));
                Assert.Equal("1.234,33", TimeSpanUtil.getTimespanFormatted(new TimeSpan(1234, 20, 0), true));
            }
        }

        [Fact]
        public void RundenRoundsToDecimalPlacesOfSeconds()
        {
            // 12,345,678 ticks is 1.2345678 s; rounding to two decimal places gives 1.23 s, which
            // is 1230 ms.
            Assert.Equal(TimeSpan.FromMilliseconds(1230), TimeSpanUtil.runden(TimeSpan.FromTicks(12_345_678), 2));
            // halves go to the even neighbour
            Assert.Equal(200000, TimeSpanUtil.runden(TimeSpan.FromTicks(150000), 2).Ticks);
            // 250000 ticks is 0.025 s, which rounds down to the even 0.02 s; that is the same
            // 200000 ticks that 0.015 s rounds up to.
            Assert.Equal(200000, TimeSpanUtil.runden(TimeSpan.FromTicks(250000), 2).Ticks);
        }

        [Fact]
        public void DifferenzAsUnitValuesGivesSignedHoursAndAbsoluteParts()
        {
            // The difference is the first argument minus the second: 1 h minus 2:30:15 is minus
            // 1:30:15.
            var v = TimeSpanUtil.differenzAsUnitValues(TimeSpan.FromHours(1), new TimeSpan(2, 30, 15));
            Assert.Equal(new TimeSpan(-1, -30, -15), v.Value(TimeSpanUtil.Wert.Differenzwert));
            // The hours entry is the signed total in decimal hours (1 + 30/60 + 15/3600 =
            // 1.5041667, negated), while minutes and seconds are the positive parts 30 and 15.
            // Labels are case-sensitive, so the lower-case spelling is absent.
            Assert.Equal(-1.5041667, (double)v.Value("Stunden"), 6);
            Assert.Equal(30, v.Value(TimeSpanUtil.Wert.Minuten));
            Assert.Equal(15, v.Value(TimeSpanUtil.Wert.Sekunden));
            Assert.Null(v.Value("stunden"));
        }

        [Fact]
        public void DifferenzAsUnitValuesOldAddsAnHourWhenMinutesAreNegative()
        {
            // The older variant is read here through lower-case labels, and its hours value is one
            // hour closer to zero when the difference is negative: -1.5041667 + 1 = -0.5041667,
            // while minutes and seconds stay 30 and 15.
            var v = TimeSpanUtil.differenzAsUnitValuesOld(TimeSpan.FromHours(1), new TimeSpan(2, 30, 15));
            Assert.Equal(new TimeSpan(-1, -30, -15), v.Value("differenzwert"));
            Assert.Equal(-0.5041667, (double)v.Value("stunden"), 6);
            Assert.Equal(30, v.Value("minuten"));
            Assert.Equal(15, v.Value("sekunden"));

            // A positive difference of 1:30 gets no correction and stays at 1.5 hours.
            var p = TimeSpanUtil.differenzAsUnitValuesOld(new TimeSpan(2, 30, 0), TimeSpan.FromHours(1));
            Assert.Equal(1.5, (double)p.Value("stunden"), 6);
        }

        [Fact]
        public void HourMinuteStringsRoundToWholeMinutes()
        {
            // Seconds round to the nearest minute, so 1:29:30 becomes 1:30; hours are total hours
            // without padding, and minutes take two digits.
            Assert.Equal("1:30", new TimeSpan(1, 29, 30).ToHourMinuteString());
            Assert.Equal("26:05", new TimeSpan(1, 2, 5, 0).ToHourMinuteString());
            Assert.Equal("-1:30", TimeSpan.FromMinutes(-90).ToHourMinuteString());
            // A negative span shorter than an hour still shows its minus sign, even though its
            // hour part is zero.
            Assert.Equal("-0:30", TimeSpan.FromMinutes(-30).ToHourMinuteString());

            // The signed form puts a plus before zero and before positive spans; 2:04:30 rounds up
            // to 2:05, and minus 2.5 minutes rounds away from zero to -0:03.
            Assert.Equal("+0:00", TimeSpan.Zero.ToSignedHourMinuteString());
            Assert.Equal("+2:05", new TimeSpan(2, 4, 30).ToSignedHourMinuteString());
            Assert.Equal("-0:30", TimeSpan.FromMinutes(-30).ToSignedHourMinuteString());
            Assert.Equal("-0:03", TimeSpan.FromMinutes(-2.5).ToSignedHourMinuteString());
        }

        /// <summary>
        /// Fractional hours become hours and whole minutes, with the seconds dropped: 1.333 h is
        /// 79.98 minutes, which is kept as 1 h 19 min; negative input gives negative hours and
        /// minutes.
        /// </summary>
        [Theory]
        [InlineData(7.75, 7, 45)]
        [InlineData(1.333, 1, 19)]
        [InlineData(-1.5, -1, -30)]
        public void FromDoubleHoursKeepsTruncatedMinutes(double v, int h, int m)
        {
            Assert.Equal(new TimeSpan(h, m, 0), TimeSpanUtil.FromDoubleHours(v));
        }
    }

    public class SmallUtilTests
    {
        /// <summary>
        /// One member has a Description attribute and the other does not, which covers both ways
        /// the description text is produced.
        /// </summary>
        public enum Art
        {
            [Description("Urlaub genehmigt")] GENEHMIGT,
            LEAVE_SUB_TYPE
        }

        [Fact]
        public void EnumDescriptionUsesAttributeOrTitleCasedName()
        {
            using (new CultureScope("en-US"))
            {
                Assert.Equal("Urlaub genehmigt", Art.GENEHMIGT.Description());
                // Without the attribute, the upper-case name is split at its underscores and each
                // word is title-cased.
                Assert.Equal("Leave Sub Type", Art.LEAVE_SUB_TYPE.Description());

                // Values come in declaration order, each paired with the same description as
                // above; a type that is not an enum causes an ArgumentException.
                var all = EnumUtil.GetAllValuesAndDescriptions(typeof(Art)).ToList();
                Assert.Equal(new object[] { Art.GENEHMIGT, Art.LEAVE_SUB_TYPE }, all.Select(v => v.Value));
                Assert.Equal(new object[] { "Urlaub genehmigt", "Leave Sub Type" }, all.Select(v => v.Description));
                Assert.Throws<ArgumentException>(() => EnumUtil.GetAllValuesAndDescriptions(typeof(string)));
            }
        }

        [Fact]
        public void ConvertNullableParsesOrGivesNull()
        {
            using (new CultureScope("de-DE"))
            {
                // Parsing follows the current culture, so "1,5" is one and a half under German
                // settings. Null, empty or unparsable text gives null instead of an exception, and
                // for the int variant so do a fraction and a number beyond the int range.
                Assert.Equal(1.5, ConvertNullable.ToNullableDouble("1,5"));
                Assert.Equal(42, ConvertNullable.ToNullableInt("42"));
                foreach (var bad in new[] { null, "", "abc" })
                {
                    Assert.Null(ConvertNullable.ToNullableDouble(bad));
                    Assert.Null(ConvertNullable.ToNullableInt(bad));
                }
                Assert.Null(ConvertNullable.ToNullableInt("1,5"));
                Assert.Null(ConvertNullable.ToNullableInt("99999999999"));
            }
        }

        [Fact]
        public void ConvertToDbNullMapsNullsOnly()
        {
            // Only null is mapped, to the DBNull singleton itself; non-null values pass through
            // unchanged, for reference types and nullable types alike.
            Assert.Same(DBNull.Value, SqlUtil.ConvertToDbNull<string>(null));
            Assert.Same(DBNull.Value, SqlUtil.ConvertToDbNull<int?>(null));
            Assert.Equal(5, SqlUtil.ConvertToDbNull<int?>(5));
            Assert.Equal("x", SqlUtil.ConvertToDbNull("x"));
        }

        [Fact]
        public void RemoteServiceMachineNameOnlyForUncPaths()
        {
            // The machine name is the host of a UNC path; an http URL gives null, and a relative
            // path leads to a UriFormatException.
            Assert.Equal("srv01", new RemoteServiceInfo { ServicePath = @"\\srv01\share\dienst" }.MachineName);
            Assert.Null(new RemoteServiceInfo { ServicePath = "http://srv01/dienst" }.MachineName);
            Assert.Throws<UriFormatException>(() => new RemoteServiceInfo { ServicePath = "dienst/pfad" }.MachineName);
        }

        [Fact]
        public void LocalSystemUtilDescribesAssemblyAndFindsIPv4()
        {
            var name = typeof(Cryptor).Assembly.GetName();
            // The description is the assembly's simple name, then a space, a lower-case v and the
            // assembly version.
            Assert.Equal(name.Name + " v" + name.Version, LocalSystemUtil.ApplicationInfoDescription(typeof(Cryptor)));

            // The bytes from IPData, wrapped in an IPAddress, must equal the first IPv4 address
            // that DNS lists for this host.
            var ip = new IPAddress(LocalSystemUtil.IPData());
            Assert.Equal(Dns.GetHostEntry(Dns.GetHostName()).AddressList.First(a => a.AddressFamily == AddressFamily.InterNetwork), ip);
        }
    }

    public class RegistryTests
    {
        /// <summary>
        /// The per-user autostart key; each value in it names a program to start.
        /// </summary>
        const string Run = @"Software\Microsoft\Windows\CurrentVersion\Run";

        [Fact]
        public void AutostartEntryIsAddedFoundAndDeleted()
        {
            Registry.CurrentUser.CreateSubKey(Run).Close(); // always there on Windows
            var name = "EvroLorTest" + Guid.NewGuid().ToString("N");

            // The stored value wraps the path in double quotes, which keeps a path with spaces in
            // one piece; adding again under the same name overwrites the value.
            RegistryUtil.AddToAutostart("/opt/Evro Lor/um4.exe", name);
            Assert.True(RegistryUtil.HasValue(name));
            Assert.Equal("\"/opt/Evro Lor/um4.exe\"", Registry.CurrentUser.OpenSubKey(Run).GetValue(name));

            RegistryUtil.AddToAutostart("/opt/neu.exe", name);
            Assert.Equal("\"/opt/neu.exe\"", Registry.CurrentUser.OpenSubKey(Run).GetValue(name));

            // Deleting an existing value returns true; deleting it a second time throws an
            // ArgumentException-derived exception instead of returning false.
            Assert.True(RegistryUtil.DeleteAutostartKey(name));
            Assert.False(RegistryUtil.HasValue(name));
            Assert.ThrowsAny<ArgumentException>(() => RegistryUtil.DeleteAutostartKey(name));
        }

        [Fact]
        public void CultureIsWrittenAndReadWithDefault()
        {
            const string key = @"SOFTWARE\EvroLor\EvroLorSuite";
            // The key is removed first, so the test starts with no stored culture; the false
            // argument suppresses the error when the key is absent.
            Registry.CurrentUser.DeleteSubKeyTree(key, false);
            try
            {
                // With no stored culture, the default passed in comes back.
                Assert.Equal("fr-FR", RegistryService.getCultureName("fr-FR"));
                // Deleted again so that the parameterless call also starts without the key; it
                // then falls back to de-DE.
                Registry.CurrentUser.DeleteSubKeyTree(key, false);
                Assert.Equal("de-DE", RegistryService.getCultureName());

                // writeCulture stores the culture of the current thread, and afterwards the stored
                // value wins over the default passed in.
                using (new CultureScope("en-GB"))
                    RegistryService.writeCulture();
                Assert.Equal("en-GB", RegistryService.getCultureName("fr-FR"));
            }
            finally
            {
                // Runs even when an assertion fails, so no stored culture is left behind for later
                // runs.
                Registry.CurrentUser.DeleteSubKeyTree(key, false);
            }
        }
    }

    public class BackgroundTests
    {
        [Fact]
        public void RunUpdateCheckRaisesOnUpdateFalseWhenHostDoesNotResolve()
        {
            // The host lies in the reserved example domain, so the check cannot reach it and has
            // to report no update instead of throwing.
            var checker = new UpdateChecker("http://www.evrolor.example/version.xml");
            bool? result = null;
            var done = new ManualResetEventSlim();
            // The event fires from the background work and the wait handle carries its result back
            // to the test; the 60-second limit keeps a hanging network call from blocking the run.
            checker.OnUpdate += u => { result = u; done.Set(); };
            checker.RunUpdateCheck();
            Assert.True(done.Wait(TimeSpan.FromSeconds(60)));
            Assert.False(result);
            // After the failed check no version is stored, and CompareVersions returns false.
            Assert.Null(checker.g_sUpdateVersion);
            Assert.False(checker.CompareVersions());
        }

        /// <summary>Queues posted work until the test thread pumps it.</summary>
        sealed class PumpContext : SynchronizationContext
        {
            /// <summary>
            /// Posted callbacks are queued instead of run, so they execute only when the test
            /// thread pumps the queue, and then on that thread.
            /// </summary>
            readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
            public override void Post(SendOrPostCallback d, object state) { queue.Add(() => d(state)); }
            /// <summary>
            /// Runs queued callbacks on the calling thread until the condition holds or 30 seconds
            /// pass; the 50 ms take timeout lets the condition be checked again even when nothing
            /// is queued.
            /// </summary>
            public void PumpUntil(Func<bool> done)
            {
                var end = DateTime.UtcNow.AddSeconds(30);
                while (!done() && DateTime.UtcNow < end)
                    if (queue.TryTake(out var a, 50)) a();
            }
        }

        /// <summary>
        /// Makes a fresh pump context current for the body and restores the previous context
        /// afterwards, even when the body throws.
        /// </summary>
        static void OnContext(Action<PumpContext> body)
        {
            var old = SynchronizationContext.Current;
            var ctx = new PumpContext();
            SynchronizationContext.SetSynchronizationContext(ctx);
            try { body(ctx); }
            finally { SynchronizationContext.SetSynchronizationContext(old); }
        }

        [Fact]
        public void ExecuteRunsContinuationOnTheCallersContext()
        {
            int testThread = Thread.CurrentThread.ManagedThreadId, workThread = 0, contThread = 0, result = 0;
            bool plainDone = false;
            OnContext(ctx =>
            {
                // Execute runs the work on another thread and hands the continuation to the
                // context that was current at the call, so the continuation runs on the test
                // thread while it pumps.
                ThreadUtil.Execute(() => { workThread = Thread.CurrentThread.ManagedThreadId; return 42; },
                    r => { result = r; contThread = Thread.CurrentThread.ManagedThreadId; },
                    e => Assert.Fail("no error expected"));
                // The overload without a result value takes the same path.
                ThreadUtil.Execute(() => { }, () => plainDone = true, e => Assert.Fail("no error expected"));
                // Waits for both continuations, so neither is left in the queue when OnContext
                // removes the context.
                ctx.PumpUntil(() => result != 0 && plainDone);
            });
            Assert.Equal(42, result);
            Assert.True(plainDone);
            // The work ran on a different thread, while the continuation ran on the test thread
            // that pumped the queue.
            Assert.NotEqual(testThread, workThread);
            Assert.Equal(testThread, contThread);
        }

        [Fact]
        public void ExecuteHandsFailuresToErrorHandlerOnly()
        {
            AggregateException error = null, plainError = null;
            bool continued = false;
            OnContext(ctx =>
            {
                // Work that throws reaches the error handler as an AggregateException wrapping the
                // original exception, and the continuation is skipped; the overload without a
                // result value behaves the same.
                ThreadUtil.Execute<int>(() => throw new InvalidDataException("kaputt"), r => continued = true, e => error = e);
                ThreadUtil.Execute(() => throw new InvalidDataException("auch"), () => continued = true, e => plainError = e);
                ctx.PumpUntil(() => error != null && plainError != null);
            });
            Assert.Equal("kaputt", Assert.IsType<InvalidDataException>(error.InnerException).Message);
            Assert.Equal("auch", plainError.InnerException.Message);
            Assert.False(continued);
        }

        [Fact]
        public void ExecuteWithoutSynchronizationContextThrows()
        {
            // The current context is saved and restored in finally, so later tests on this thread
            // keep it.
            var old = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                // Execute needs a current synchronization context and throws
                // InvalidOperationException synchronously when there is none.
                Assert.Throws<InvalidOperationException>(() => ThreadUtil.Execute(() => 1, r => { }, e => { }));
            }
            finally { SynchronizationContext.SetSynchronizationContext(old); }
        }
    }
}
