/*
 * Collects boolean conditions that the caller has already evaluated, each paired with a message,
 * and reports all failed ones at once. The constructor or Criar holds the root condition, and And
 * appends more conditions to a list. Validate gathers the messages of every false condition and
 * throws a single ContractException.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JaldeTec.Framework.Common.Exceptions;

namespace JaldeTec.Framework.Common.Assertions
{
    public class Assertion
    {
        readonly List<Assertion> assertions;
        private readonly bool condicao;
        private readonly string mensagem;
        private StringBuilder mensagensDeErro;

        public Assertion(bool condicao, string mensagem)
        {
            this.condicao = condicao;
            this.mensagem = mensagem;
            assertions = new List<Assertion>();
        }

        public static Assertion Criar(bool condicao, string mensagem)
        {
            return new Assertion(condicao, mensagem);
        }

        private string MensagensDeErro
        {
            get { return mensagensDeErro.ToString(); }
        }

        public Assertion And(Assertion assertion)
        {
            // Only the argument's own condition and message are copied, so conditions chained onto
            // the argument through its own And calls are dropped. Returning this allows chains
            // such as Criar(a, m1).And(Criar(b, m2)).
            this.assertions.Add(new AndAssertion(assertion.condicao, assertion.mensagem));
            return this;
        }

        public void Validate()
        {
            // The builder is rebuilt on each call, so calling Validate again does not stack up old
            // messages. Example: a false root plus a false added condition gives two lines, with
            // the root message first.
            this.mensagensDeErro = new StringBuilder();
            if (!condicao)
                mensagensDeErro.AppendLine(mensagem);

            if (assertions.Any())
            {
                foreach (var assert in assertions.Where(p => !p.condicao))
                    mensagensDeErro.AppendLine(assert.mensagem);
            }

            if (mensagensDeErro.Length > 0)
                throw new ContractException(MensagensDeErro);
        }

    }

    public class AndAssertion : Assertion
    {
        public AndAssertion(bool condicao, string mensagem)
            : base(condicao, mensagem)
        {

        }
    }
}
