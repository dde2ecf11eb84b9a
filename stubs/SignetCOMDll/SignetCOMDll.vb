' Stand-in for the SignetCOMDll signing component that PDFSignCombiner loads from beside itself: CertBase64.CertBase64
' opens a signing job on a PDF and the stream of its output, a SoftSigner carries the signature data and the external
' signature, and Generate writes them into the PDF through PdfSeals (Stubs).
Imports System.Collections.Generic
Imports System.IO

Namespace SignetCOMDll
    Public Enum ESignatureType
        Auto_PDF
    End Enum

    Public Class SoftSigner
        Friend ReadOnly SignData As String
        Friend ReadOnly Signatures As New List(Of String)

        Public Sub New(signData As String, type As ESignatureType, signType As String, application As String, flags As Integer)
            Me.SignData = signData
        End Sub

        Public Sub AddExternalSignature(signature As String)
            Signatures.Add(signature)
        End Sub
    End Class

    Public Class CertBase64
        Private ReadOnly source As String
        Private ReadOnly output As Stream

        Private Sub New(source As String, output As Stream)
            Me.source = source
            Me.output = output
        End Sub

        ''' <summary>
        ''' A signing job on the PDF at source (or the given bytes), written to output by Generate.
        ''' </summary>
        Public Shared Function CertBase64(source As String, pdf As Byte(), fromFile As Boolean, output As FileStream, closeOutput As Boolean) As CertBase64
            Return New CertBase64(source, output)
        End Function

        ''' <summary>
        ''' Writes the signer's data and its external signatures into the PDF, as one seal.
        ''' </summary>
        Public Sub Generate(signer As Object)
            Dim softSigner As SoftSigner = DirectCast(signer, SoftSigner)
            Dim signed As Byte() = StandIns.PdfSeals.Apply(File.ReadAllBytes(source), String.Join("★", {softSigner.SignData}.Concat(softSigner.Signatures)))
            If signed Is Nothing Then
                Throw New InvalidDataException("not a PDF: " & source)
            End If
            output.Write(signed, 0, signed.Length)
            output.Flush()
        End Sub

        Public Sub Dispose()
        End Sub
    End Class
End Namespace
