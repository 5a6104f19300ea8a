/*
 * Wraps one page of results with the page number, page size and total record count. It derives the
 * page count and a Portuguese navigation message from them. Source must be an IList when
 * MensagemNavegacao is read.
 */
using System;
using JaldeTec.Framework.Common.Assertions;

namespace JaldeTec.Framework.Common
{
    public class Paginacao<T>
    {
        private int quantidadeElementosPorPagina;

        public Paginacao(T source, int quantidadeElementosPorPagina, int totalRegistros)
        {
            Source = source;
            this.quantidadeElementosPorPagina = quantidadeElementosPorPagina;
            TotalRegistros = totalRegistros;
            // The short constructor starts at page 1.
            Pagina = 1;
        }

        public Paginacao(T source, int quantidadeElementosPorPagina, int totalRegistros, int pagina)
        {
            Source = source;
            this.quantidadeElementosPorPagina = quantidadeElementosPorPagina;
            TotalRegistros = totalRegistros;
            Pagina = pagina;
        }

        public int TotalPaginas
        {
            get
            {
                // Double division followed by Ceiling rounds partial pages up: 25 records at 10
                // per page gives 3.
                return (int)Math.Ceiling((double)TotalRegistros / quantidadeElementosPorPagina);
            }
        }
        public T Source { get; set; }
        public int Pagina { get; set; }
        public int TotalRegistros { get; set; }

        public string MensagemNavegacao
        {
            get
            {
                Assertion.Criar(Pagina > 0, "Página atual não foi informada no construtor do objeto de paginação.").Validate();
                // The last page may hold fewer items than the page size. The cast throws
                // InvalidCastException if Source is not an IList.
                var qtdeItensNaPagina = ((System.Collections.IList)Source).Count < quantidadeElementosPorPagina ? ((System.Collections.IList)Source).Count : quantidadeElementosPorPagina;

                // Turns the count into the position of the last item shown: page 3 with 5 items at
                // 10 per page gives 5 + 20 = 25.
                qtdeItensNaPagina += (Pagina - 1) * quantidadeElementosPorPagina;

                // Gives the first item shown, so page 3 yields 20 + 1 = 21. On page 1 the value is
                // 0 and becomes 1, giving "de 1 a 10".
                var quantidadeRegistrosInicial = (Pagina - 1) * quantidadeElementosPorPagina;
                if (Pagina > 1) quantidadeRegistrosInicial++;
                if (quantidadeRegistrosInicial == 0) quantidadeRegistrosInicial = 1;
                if (TotalRegistros == quantidadeRegistrosInicial) qtdeItensNaPagina = quantidadeRegistrosInicial;
                // Caps the upper bound at the total record count.
                if (qtdeItensNaPagina > TotalRegistros) qtdeItensNaPagina = TotalRegistros;


                // A total of zero overrides everything computed above.
                return TotalRegistros == 0 ? "Nenhum registro encontrado" : 
                                             "Página " + Pagina + " - mostrando de " + quantidadeRegistrosInicial + " a " +
                                             qtdeItensNaPagina +" de um total de " + TotalRegistros + " registros";
            }
        }
    }
}
