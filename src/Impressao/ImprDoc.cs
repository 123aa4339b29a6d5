/*
 * Plain data types that describe a printable document: header fields, item columns and rows,
 * totals, dated observations, extra label and value pairs and footer details, all gathered in
 * DocumentoImpressao with default labels such as PEDIDO, CLIENTE and DATA. No behavior lives here.
 */
using PdfSharp.Drawing;
using QRCoder;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace BrinoNor.Impressao
{
    /// <summary>
    /// As a record struct it compares by value, so two fonts with the same size and flags are
    /// equal.
    /// </summary>
    internal readonly record struct FonteDoc
    {
        public double Tamanho { get; init; }
        public bool Negrito { get; init; }
        public bool Italico { get; init; }
        public FonteDoc(double tamanho, bool negrito = false, bool italico = false) { Tamanho = tamanho; Negrito = negrito; Italico = italico; }
    }

    internal sealed class ColunaDoc
    {
        public string Titulo;
        public AlinhaDoc Alinha;
        public bool Flex;
        public double Largura;
        /// <summary>
        /// The ocultavel argument is stored in Flex; Largura is not set here and starts at 0.
        /// </summary>
        public ColunaDoc(string titulo, AlinhaDoc alinha, bool ocultavel = false)
        { Titulo = titulo; Alinha = alinha; Flex = ocultavel; }
    }

    internal sealed class LinhaDoc
    {
        public TipoLinhaDoc Tipo;
        /// <summary>
        /// Starts as an empty array, so readers need no null check unless someone assigns null.
        /// </summary>
        public string[] Valores = Array.Empty<string>();
        public string Texto = "";
        public string Valor = "";
    }

    internal sealed class TotalDoc
    {
        public string Rotulo;
        public string Valor;
        public bool Destaque;
        /// <summary>
        /// The parameter has the same name as the field, so this.Destaque is needed to assign the
        /// field.
        /// </summary>
        public TotalDoc(string rotulo, string valor, bool Destaque = false)
        { Rotulo = rotulo; Valor = valor; this.Destaque = Destaque; }
    }

    internal sealed class ObsDoc
    {
        public string Data = "";
        public string Texto = "";
    }

    internal sealed class DocumentoImpressao
    {
        // Cabeçalho
        public bool Pago;
        public string Titulo = "PEDIDO";
        public string Numero = "";
        public string RotuloDestinatario = "CLIENTE";
        public string Destinatario = "";
        public string Endereco = "";
        public string RotuloData = "DATA";
        public string Data = "";

        // Itens
        public List<ColunaDoc> Colunas = new();
        public List<LinhaDoc> Linhas = new();

        // Resumo
        public List<TotalDoc> Totais = new();

        // Observações
        public List<ObsDoc> Obs = new();

        // Dados extras
        public List<(string Rotulo, string Valor)> Resumo = new();

        // Rodapé
        public bool Assinatura = true;
        public string Apelido = "";
        public string NomeArquivo = "";
        public string Email = "";
        public string Cel = "";
        public string TextoWhats = "";
    }


}
