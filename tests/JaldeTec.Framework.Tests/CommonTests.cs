/*
 * Exercises the framework's common helpers with xUnit facts. The facts cover assertions, cloning,
 * configuration, Excel export, extension methods, type conversion, predicates, paging,
 * cryptography, serialization and singletons. Pessoa, Contato and Cor are shared fixtures whose
 * attributes steer Excel headers, enum descriptions and what CMXml drops. Some facts depend on the
 * run's configuration settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using JaldeTec.Framework.Common;
using JaldeTec.Framework.Common.Assertions;
using JaldeTec.Framework.Common.Clone;
using JaldeTec.Framework.Common.Configuration;
using JaldeTec.Framework.Common.Enumerators;
using JaldeTec.Framework.Common.Environment;
using JaldeTec.Framework.Common.Exceptions;
using JaldeTec.Framework.Common.Extension;
using JaldeTec.Framework.Common.Linq;
using JaldeTec.Framework.Common.ReferenceTypeConversion;
using JaldeTec.Framework.Common.Security;
using JaldeTec.Framework.Common.Serialization;
using JaldeTec.Framework.Common.Singleton;
using JaldeTec.Framework.Common.Util;
using JaldeTec.Framework.Common.XmlHelper;
using NPOI.HSSF.UserModel;
using Xunit;

namespace JaldeTec.Framework.Tests
{
    /// <summary>
    /// Responsavel and Filhos give the nested object and list that the clone and CMXml facts must
    /// carry over.
    /// </summary>
    [Serializable]
    public class Pessoa
    {
        public string Nome { get; set; }

        public int Idade { get; set; }

        public DateTime? Nascimento { get; set; }

        /// <summary>
        /// CMXml leaves this property out, while the Xml and Binary round trip keeps it.
        /// </summary>
        [JaldeTecXmlIgnore]
        public string Senha { get; set; }

        public Pessoa Responsavel { get; set; }

        public List<Pessoa> Filhos { get; set; }

        public decimal Altura { get; set; }

        public Cor? CorFavorita { get; set; }
    }

    /// <summary>
    /// Excel columns come from DisplayName only, so Apelido, which has just a Description, gets no
    /// column; Idade is long, so ConvertTo must widen Pessoa's int.
    /// </summary>
    public class Contato
    {
        [DisplayName("Nome")]
        public string Nome { get; set; }

        [Description("Apelido")]
        public string Apelido { get; set; }

        [DisplayName("Idade")]
        public long Idade { get; set; }
    }

    /// <summary>
    /// Red carries a Description and Blue only an XmlEnum name, so GetDescription gives Vermelho
    /// for Red and falls back to the member name for Blue.
    /// </summary>
    public enum Cor
    {
        [Description("Vermelho")]
        Red = 1,
        [XmlEnum("azul")]
        Blue = 2
    }

    public class CommonTests
    {
        [Fact]
        public void AssertionThrowsEveryFailedMessageOrNothing()
        {
            // Validate gathers every failing assertion of the chain: a and c fail and b passes, so
            // the message is a and c, each followed by a newline, and the HTML form ends each with
            // <br/>.
            var ex = Assert.Throws<ContractException>(() =>
                Assertion.Criar(false, "a").And(Assertion.Criar(true, "b")).And(Assertion.Criar(false, "c")).Validate());

            Assert.Equal("a" + System.Environment.NewLine + "c" + System.Environment.NewLine, ex.Message);
            Assert.Equal("a<br/>c<br/>", ex.MensagemTratadaHTML);
            Assertion.Criar(true, "a").And(Assertion.Criar(true, "b")).Validate();
        }

        [Fact]
        public void CloneMakesDeepCopy()
        {
            var pessoa = new Pessoa { Nome = "Ana", Filhos = new List<Pessoa> { new Pessoa { Nome = "Bia" } } };

            var copia = pessoa.Clone();
            // Renaming the copy's child leaves the original's child as Bia, which shows the list
            // and its items were copied too.
            copia.Filhos[0].Nome = "Carla";

            Assert.NotSame(pessoa, copia);
            Assert.Equal("Ana", copia.Nome);
            Assert.Equal("Bia", pessoa.Filhos[0].Nome);
            Assert.Equal("Ana", new CloneHelper<Pessoa>().Clone(pessoa).Nome);
        }

        [Fact]
        public void ConfigurationAndEnvironmentReadSettings()
        {
            // Expects the run's configuration to map LayoutPessoa to LayoutPessoa.xml, returned
            // under Xmls by default and bare with false, and Ambiente to be Producao.
            Assert.Equal(Path.Combine("Xmls", "LayoutPessoa.xml"), ConfigurationHelper.GetFileNameValueByKey("LayoutPessoa"));
            Assert.Equal("LayoutPessoa.xml", ConfigurationHelper.GetFileNameValueByKey("LayoutPessoa", false));
            Assert.Equal(EnvironmentEnum.Producao, Environments.GetCurrent());
            Assert.Equal(EnvironmentEnum.Producao, Environments.Instance.GetValueByKey<EnvironmentEnum>("Ambiente"));
        }

        [Fact]
        public void ExcelHasHeaderOfDisplayNamesAndRowPerItem()
        {
            var bytes = new ExcelUtility<Contato>().RetornaXM(new List<Contato> { new Contato { Nome = "Ana", Idade = 30 }, new Contato { Nome = "Bia", Apelido = "B", Idade = 5 } });

            var sheet = new HSSFWorkbook(new MemoryStream(bytes)).GetSheetAt(0);
            // Row 0 holds the DisplayName headers and item rows follow list order, so row 2 is
            // Bia; Idade 5 is written as text.
            Assert.Equal(new[] { "Nome", "Idade" }, sheet.GetRow(0).Cells.Select(c => c.StringCellValue));
            Assert.Equal(new[] { "Bia", "5" }, sheet.GetRow(2).Cells.Select(c => c.StringCellValue));
            Assert.Equal(2, sheet.LastRowNum);

            // An empty list still produces the header row.
            var vazia = new HSSFWorkbook(new MemoryStream(new ExcelUtility<Contato>().RetornaXM(new List<Contato>()))).GetSheetAt(0);
            Assert.Equal(new[] { "Nome", "Idade" }, vazia.GetRow(0).Cells.Select(c => c.StringCellValue));
        }

        [Fact]
        public void CollectionExtensions()
        {
            var pessoas = new List<Pessoa> { new Pessoa { Idade = 1 }, new Pessoa { Idade = 2 } };

            // Ages 1 and 2 become 11 and 12; only 12 passes the even filter and is named par;
            // Update then adds one, giving 12 and 13.
            pessoas.ExecuteForEach(p => p.Idade += 10);
            pessoas.ExecuteForEach(p => p.Nome = "par", p => p.Idade % 2 == 0);
            pessoas.Update(p => p.Idade++);

            Assert.Equal(new[] { 12, 13 }, pessoas.Select(p => p.Idade));
            Assert.Equal(new string[] { null, "par" }, pessoas.Select(p => p.Nome));
            Assert.Equal(new[] { 1, 2, 3 }, new[] { 1 }.Append(2, 3));
            Assert.Equal(new object[] { "a", 1 }, ((System.Collections.IEnumerable)new[] { "a" }).Append(1).Cast<object>());
        }

        [Fact]
        public void DateExtensions()
        {
            // This date is a Wednesday, so its week runs from the Sunday three days before to the
            // Saturday three days after.
            var quarta = new DateTime(2026, 12, 9);

            // The start bound counts as inside the range.
            Assert.True(quarta.IsBetween(quarta, quarta.AddDays(1)));
            Assert.False(quarta.IsBetween(quarta.AddDays(1), quarta.AddDays(2)));
            Assert.Equal(new DateTime(2026, 12, 6), quarta.GetFirstDayOfWeek());
            Assert.Equal(new DateTime(2026, 12, 12), quarta.GetLastDayOfWeek());
        }

        [Fact]
        public void EnumHelpers()
        {
            Assert.Equal("Vermelho", Cor.Red.GetAttributeOfType<DescriptionAttribute>().Description);
            Assert.Equal("Vermelho", EnumUtility.GetDescription(Cor.Red));
            Assert.Equal("Blue", EnumUtility.GetDescription(Cor.Blue));
            Assert.True(Validator.ValidateEnum(Cor.Blue, new[] { Cor.Red, Cor.Blue }));
            Assert.False(Validator.ValidateEnum(Cor.Blue, new[] { Cor.Red }));
        }

        [Fact]
        public void CustomTraceListsInnerMessages()
        {
            string trace = null;
            // The callback gets a StringBuilder with the outer message, then the inner one, each
            // on its own line.
            new Exception("fora", new Exception("dentro")).CustomTrace(b => trace = b.ToString());

            Assert.Equal("fora" + System.Environment.NewLine + "dentro" + System.Environment.NewLine, trace);
        }

        [Fact]
        public void Int32Extensions()
        {
            var cultura = System.Threading.Thread.CurrentThread.CurrentCulture;
            // Invariant culture fixes the separators checked below; finally restores the thread's
            // culture for whatever runs next on it.
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            try
            {
                // 1234 gets a thousands comma and two decimals; D5 pads 42 to five digits.
                Assert.Equal("1,234.00", 1234.Format2Decimals());
                Assert.Equal("00042", 42.Format("{0:D5}"));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = cultura;
            }

            // Without a RangeEnum the bounds count, as with Inclusive; Exclusive rejects 5 at the
            // lower bound.
            Assert.True(5.IsBetween(5, 10));
            Assert.True(5.IsBetween(5, 10, RangeEnum.Inclusive));
            Assert.False(5.IsBetween(5, 10, RangeEnum.Exclusive));
            Assert.True(3.IsOdd() && 3.FalcatruaOdd() && 4.IsEven());
            // -3 is not even, and FalcatruaOdd agrees with IsOdd for 3 and 4.
            Assert.False((-3).IsEven() || 4.FalcatruaOdd());
            // The expected 3 is 25 divided by 10, rounded up.
            Assert.Equal(3, 25.BreakOccurrences(10));
        }

        [Fact]
        public void ObjectConversion()
        {
            Assert.Equal(42, "42".To<int>());
            // Text that does not parse gives the type's default, 0; int? keeps 7 and maps null to
            // null.
            Assert.Equal(0, "x".TryConvert<int>());
            Assert.Equal(7, "7".TryConvert<int?>());
            Assert.Null(((object)null).TryConvert<int?>());
            // Enums convert from a member name or, through the Type overload, from the number 1 to
            // Red; that overload gives null when the text names no member.
            Assert.Equal(Cor.Blue, "Blue".TryConvert<Cor>());
            Assert.Equal(Cor.Red, 1.TryConvert(typeof(Cor)));
            Assert.Null("x".TryConvert(typeof(Cor)));
            Assert.True("5".CanConvertFrom(typeof(int)));
            Assert.True("5".CanConvertFrom<int>());
            Assert.True("0".CanConvertFrom<int>());
            Assert.False("x".CanConvertFrom<int>());
            Assert.True("true".ToBoolean());
            Assert.True(0.IsDefaultValue() && ((object)null).IsDefaultValue());
            Assert.False("a".IsDefaultValue());
            Assert.True(5.Is(n => n > 4));
        }

        [Fact]
        public void ReferenceTypeConversionByNameLayoutAndLayoutFile()
        {
            var pessoa = new Pessoa { Nome = "Ana", Idade = 30 };

            // Without a layout, properties match by name, and the int 30 lands as the long 30.
            var porNome = pessoa.ConvertTo<Contato>();
            Assert.Equal("Ana", porNome.Nome);
            Assert.Equal(30L, porNome.Idade);

            var layout = new TypeConversionLayout { new TypeConversionLayoutItem { SourceName = "Idade", TargetName = "Apelido" } };
            // With a layout, only the listed pairs copy: Idade goes to the string Apelido as "30"
            // and Nome stays null.
            var porLayout = pessoa.ConvertTo<Contato>(layout);
            Assert.Equal("30", porLayout.Apelido);
            Assert.Null(porLayout.Nome);

            // A configuration key names a layout file; the test expects it to move Nome into
            // Apelido and nothing else.
            var porArquivo = pessoa.ConvertTo<Contato>("LayoutPessoa");
            Assert.Equal("Ana", porArquivo.Apelido);
            Assert.Null(porArquivo.Nome);
        }

        [Fact]
        public void PredicatesComposeInQuery()
        {
            var numeros = Enumerable.Range(1, 10).AsQueryable();

            // True seeds an And chain and False an Or chain, since true AND x is x and false OR x
            // is x; the results are 6, 8, 10 and 1, 10.
            var pares = PredicateBuilder.True<int>().And(n => n % 2 == 0).And(n => n > 4);
            var extremos = PredicateBuilder.False<int>().Or(n => n == 1).Or(n => n == 10);

            Assert.Equal(new[] { 6, 8, 10 }, numeros.Where(pares));
            Assert.Equal(new[] { 1, 10 }, numeros.Where(extremos));
        }

        [Fact]
        public void PaginacaoMessages()
        {
            // Arguments are items, page size, total count and page number: 25 records at 10 per
            // page make 3 pages, and page 3 shows only 21 to 25.
            var cheia = new Paginacao<List<int>>(Enumerable.Range(11, 10).ToList(), 10, 25, 2);
            var ultima = new Paginacao<List<int>>(Enumerable.Range(21, 5).ToList(), 10, 25, 3);

            Assert.Equal(3, ultima.TotalPaginas);
            Assert.Equal("Página 2 - mostrando de 11 a 20 de um total de 25 registros", cheia.MensagemNavegacao);
            Assert.Equal("Página 3 - mostrando de 21 a 25 de um total de 25 registros", ultima.MensagemNavegacao);
            // Omitting the page number gives page 1; a total of 0 gives the no-records text, and
            // page 0 is refused with ContractException.
            Assert.Equal("Página 1 - mostrando de 1 a 5 de um total de 5 registros", new Paginacao<List<int>>(Enumerable.Range(1, 5).ToList(), 10, 5).MensagemNavegacao);
            Assert.Equal("Nenhum registro encontrado", new Paginacao<List<int>>(new List<int>(), 10, 0).MensagemNavegacao);
            Assert.Throws<ContractException>(() => new Paginacao<List<int>>(new List<int>(), 10, 0, 0).MensagemNavegacao);
        }

        [Fact]
        public void AesRoundTripAndEmptyArguments()
        {
            var key = Enumerable.Range(1, 32).Select(i => (byte)i).ToArray();
            var iv = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray();

            Assert.Equal("segredo", AESUtility.Decriptar(AESUtility.Encriptar("segredo", key, iv), key, iv));
            // Empty text, an empty key and an empty cipher all raise ArgumentNullException, not
            // ArgumentException.
            Assert.Throws<ArgumentNullException>(() => AESUtility.Encriptar("", key, iv));
            Assert.Throws<ArgumentNullException>(() => AESUtility.Encriptar("segredo", new byte[0], iv));
            Assert.Throws<ArgumentNullException>(() => AESUtility.Decriptar(new byte[0], key, iv));
        }

        [Fact]
        public void DesRoundTripAndMd5()
        {
            Assert.Equal("frase secreta", DESUtility.Decriptar(DESUtility.Encriptar("frase secreta")));
            // MD5 comes back as 32 lowercase hex characters with no separators; this is the
            // well-known digest of abc.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MD5Utility.Encriptar("abc"));
        }

        [Fact]
        public void SerializeToStringRoundTrips()
        {
            var pessoa = new Pessoa { Nome = "Ana", Idade = 30, Senha = "x", Nascimento = new DateTime(1990, 5, 1) };

            // Xml and Binary do not honour JaldeTecXmlIgnore, so Senha survives their round trip.
            foreach (var tipo in new[] { SerializationType.Xml, SerializationType.Binary })
            {
                var volta = SerializationHelper<Pessoa>.DeserializeFromString(pessoa.Serialize(tipo), tipo);
                Assert.Equal("Ana", volta.Nome);
                Assert.Equal("x", volta.Senha);
            }
        }

        [Fact]
        public void CMXmlHonoursIgnoreAndBringsBackNestedObjectsAndLists()
        {
            var pessoa = new Pessoa
            {
                Idade = 30,
                Senha = "x",
                Nascimento = new DateTime(1990, 5, 1),
                Altura = 1.755m,
                CorFavorita = Cor.Blue,
                Responsavel = new Pessoa { Nome = "Rui" },
                Filhos = new List<Pessoa> { new Pessoa { Idade = 5 }, new Pessoa { Idade = 7 } }
            };

            var texto = SerializationHelper<Pessoa>.SerializeToString(pessoa, SerializationType.CMXml);
            var volta = SerializationHelper<Pessoa>.DeserializeFromString(texto, SerializationType.CMXml);

            // The ignored property is absent from the text itself, not just emptied, and comes
            // back null.
            Assert.DoesNotContain("Senha", texto);
            Assert.Null(volta.Senha);
            // A null string stays null rather than becoming empty; the decimal's scale, the
            // nullable enum, the date, Responsavel and the Filhos list all come back intact.
            Assert.Null(volta.Nome);
            Assert.Equal(30, volta.Idade);
            Assert.Equal(1.755m, volta.Altura);
            Assert.Equal(Cor.Blue, volta.CorFavorita);
            Assert.Equal(new DateTime(1990, 5, 1), volta.Nascimento);
            Assert.Equal("Rui", volta.Responsavel.Nome);
            Assert.Equal(new[] { 5, 7 }, volta.Filhos.Select(f => f.Idade));
        }

        [Fact]
        public void XmlNodeRoundTripAndRemoveNamespaces()
        {
            var node = SerializationHelper<Pessoa>.Serialize(new Pessoa { Nome = "Ana" }, "Pessoa");

            Assert.Equal("Pessoa", node.Name);
            Assert.Equal("Ana", SerializationHelper<Pessoa>.Deserialize(node).Nome);
            Assert.Equal("Ana", SerializationHelper<Pessoa>.Deserialize(SerializationHelper<Pessoa>.Serialize(new Pessoa { Nome = "Ana" })).Nome);
            // Namespace prefixes and xmlns declarations are dropped while ordinary attributes
            // stay; the output is indented, so newlines and double spaces are stripped before
            // comparing.
            Assert.Equal("<a id=\"1\"><b>1</b></a>", SerializationHelper<Pessoa>.RemoveAllNamespaces("<x:a xmlns:x=\"urn:x\" id=\"1\"><x:b>1</x:b></x:a>").Replace(System.Environment.NewLine, "").Replace("  ", ""));
        }

        [Fact]
        public void SingletonInstances()
        {
            // Instance and StaticInstance are each cached, yet they are two different objects.
            Assert.Same(SingletonImplementation<StringBuilder>.Instance, SingletonImplementation<StringBuilder>.Instance);
            Assert.Same(SingletonImplementation<StringBuilder>.StaticInstance, SingletonImplementation<StringBuilder>.StaticInstance);
            Assert.NotSame(SingletonImplementation<StringBuilder>.Instance, SingletonImplementation<StringBuilder>.StaticInstance);
        }
    }
}
